/*
 * A RequestMessage subtype with no fields; the request type alone is its whole content.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests
{
    public class ToastNotificationListRequestMessage : RequestMessage
    {
    }
}
