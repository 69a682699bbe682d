/*
 * Shows a popup through the PopupMessage singleton when triggered. It does nothing if message is
 * empty or no instance exists.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class EventEffect_PopupMessage : EventEffect
{
    public string message = string.Empty;

    public bool type_secret;

    public override void SM_TriggerEffect()
    {
        TriggerEffect(null);
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (message != string.Empty)
        {
            PopupMessage instance = PopupMessage.GetInstance();
            if ((bool)instance)
            {
                // With type_secret the secret popup is shown and message is not passed, although
                // message must still be non-empty to get here.
                if (type_secret)
                {
                    instance.ShowMessage_Secret();
                }
                else
                {
                    instance.ShowMessage(message);
                }
            }
        }
    }
}
