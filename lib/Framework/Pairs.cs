/// <summary>
/// 二元组，序列化为 {"Item1":…,"Item2":…}
/// </summary>
public class b<T1, T2>
{
    public b(T1 item1, T2 item2)
    {
        Item1 = item1;
        Item2 = item2;
    }

    public T1 Item1 { get; set; }
    public T2 Item2 { get; set; }
}

/// <summary>
/// 二元组，序列化为 {"Item1":…,"Item2":…}
/// </summary>
public class q<T1, T2> : b<T1, T2>
{
    public q(T1 item1, T2 item2) : base(item1, item2) { }
}
