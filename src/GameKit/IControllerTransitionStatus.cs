namespace GameKit {

    /// <summary>
    ///     <para>@ja コントローラ遷移の結果</para>
    ///     <para>@en Result of a controller transition</para>
    /// </summary>
    public interface IControllerTransitionStatus {

        bool IsCompleted { get; }

        string Message { get; }
    }
}
