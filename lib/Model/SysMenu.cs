/*
 * Plain data holder pairing a numeric menu ID with its name.
 */
namespace Model
{
    /// <summary>
    /// 菜单（SYS_MENU），菜单编号即权限编号
    /// </summary>
    public class SysMenu
    {
        public int MenuID { get; set; }
        public string MenuName { get; set; }
    }
}
