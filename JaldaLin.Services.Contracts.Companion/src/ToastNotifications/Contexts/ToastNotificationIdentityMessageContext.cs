/*
 * A context that identifies a toast notification by a single string id, which is null when unset.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Contexts
{
    public class ToastNotificationIdentityMessageContext : MessageContext
    {
        public string ToastNotificationId { get; set; }
    }
}
