namespace CielaSpike {

  /// <summary>
  /// State of a Task: not started, running, finished, cancelled, or stopped by an exception.
  /// </summary>
  public enum TaskState {
    Init,
    Running,
    Done,
    Cancelled,
    Error
  }
}
