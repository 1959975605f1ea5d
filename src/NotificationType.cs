namespace Lorderix
{
    /// <summary>
    /// A local reminder. The int value is the id the notification plug-in schedules it under.
    /// </summary>
    public enum NotificationType
    {
        RecoverBp = 1,
        RecoverSt = 2,
    }
}
