/*
 * Gives scene objects two calls: send the assigned notification, or have ELANManager cancel all
 * notifications.
 */
using UnityEngine;

public class ELANController : SingletonBehaviour<ELANController>
{
    public ELANNotification notification;

    public void Send()
    {
        notification.send();
    }

    public void Cancel()
    {
        ELANManager.CancelAllNotifications();
    }
}
