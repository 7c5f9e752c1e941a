namespace Bralavia.Alarms.Application.CoreFramework
{
    /// <summary>
    /// A host function of four inputs, such as the gaming-table checks' exchange function.
    /// </summary>
    public delegate TResult Func<in T1, in T2, in T3, in T4, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

    /// <summary>
    /// A host function of twelve inputs whose tenth is given back, such as the alarm register
    /// function that hands back the new alarm's id.
    /// </summary>
    public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, in T9, T10, in T11, in T12, out TResult>(
        T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9, out T10 arg10, T11 arg11, T12 arg12);
}
