namespace Common
{
    /// <summary>
    /// 权限检查失败时的处理方式
    /// </summary>
    public enum FailedOperation
    {
        /// <summary>抛出异常</summary>
        ThrowException,
        /// <summary>拒绝访问：提示无权限并结束</summary>
        Deny,
        /// <summary>结束输出</summary>
        End,
        /// <summary>提示无权限并结束</summary>
        Stop,
        /// <summary>弹出警告，页面继续</summary>
        Warn,
        /// <summary>弹出警告并结束</summary>
        WarnAndStop,
        /// <summary>转到登录页</summary>
        RedirectLogin,
        /// <summary>无修改权限</summary>
        NoRightOfUpdate
    }
}
