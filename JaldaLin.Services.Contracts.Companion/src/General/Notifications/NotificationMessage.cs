/*
 * An abstract base for notifications; it derives from Message and adds no members.
 */
namespace JaldaLin.Services.Contracts.Companion.General.Notifications
{
    public abstract class NotificationMessage : Message
    {
    }
}
