/*
 * A view model over an observable list of message strings; AddNotification appends to the end and
 * keeps duplicates, so views bound to Notifications show each new message.
 */
using System.Collections.ObjectModel;
using Jalbebex.Common.Mvvm.ViewModels;

namespace Jalbebex.Common.Mvvm.Notifications
{
    /// <summary>
    /// The notifications that the notifications console lists.
    /// </summary>
    public class NotificationsManager : ViewModel
    {
        public ObservableCollection<string> Notifications { get; } = new ObservableCollection<string>();

        public void AddNotification(string message)
        {
            Notifications.Add(message);
        }
    }
}
