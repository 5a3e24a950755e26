/// <summary>
/// 处理程序的返回结果，以 {"Success":…,"Data":…} 写出
/// </summary>
public class JsonPageResult
{
    /// <summary>
    /// Success and Data become the JSON keys when PageHandler serializes the result.
    /// </summary>
    public JsonPageResult(bool success, object data)
    {
        Success = success;
        Data = data;
    }

    public bool Success { get; set; }
    public object Data { get; set; }
}
