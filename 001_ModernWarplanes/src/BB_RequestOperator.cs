/*
 * Hides a group of menu anchors while an operator panel or one of several message panels is shown,
 * then puts them back. Hiding saves each anchor's active state into AnchorsStatus and turns every
 * anchor off. Restoring copies that saved state back, so each hide must be paired with a later
 * restore. MessageStart only queues a message, which Update shows after an optional delay.
 * MessageStop hides all messages and restores the anchors.
 */
using UnityEngine;
using UnityEngine.UI;

public class BB_RequestOperator : MonoBehaviour
{
    public static BB_RequestOperator instance;

    public GameObject ROprator;
    public BB_UIMessage[] Messges;
    public GameObject[] Anchors;
    /// <summary>
    /// Rewritten on every hide. Hiding twice before a restore records the anchors as already off,
    /// so the restore then leaves them off.
    /// </summary>
    public bool[] AnchorsStatus;

    float messageEchoTimer = 0.0f;
    bool messageRun = false;
    int messageType = 0;
    public bool isActivate = false;

    void Awake()
    {
        instance = this;
    }

    public void StartOperator()
    {
        isActivate = true;
        HideMenus(true);
        ROprator.active = true;
    }

    public void EndOperator()
    {
        isActivate = false;
        ROprator.active = false;
        HideMenus(false);
    }

    public void HideMenus(bool isTrue)
    {
        //turn off menu
        if (isTrue)
        {
            AnchorsStatus = new bool[Anchors.Length];

            if (Anchors.Length > 0) for (int i = 0; i < Anchors.Length; i++)
                {
                    AnchorsStatus[i] = Anchors[i].active;
                }
        }

        // HideStatusOperation restores when given true and hides when given false, hence the
        // negation.
        HideStatusOperation(!isTrue);
    }

    public void HideStatusOperation(bool status)
    {
        if (Anchors.Length > 0) for (int i = 0; i < Anchors.Length; i++)
            {
                if (Anchors[i] != null)
                {
                    if (status == true)
                    {
                        Anchors[i].active = AnchorsStatus[i];
                    }
                    else
                    {
                        Anchors[i].active = false;
                    }
                }
            }
    }

    public bool GetActivateStatus()
    {
        return isActivate;
    }

    public void Message_NoMoney()
    {
        MessageStart(1);
    }

    public void MessageStart(int type, float echotimer = 0.0f)
    {
        // echotimer is a delay in seconds. A second call before the message shows replaces both
        // the pending type and the delay.
        messageEchoTimer = echotimer;
        messageRun = true;
        messageType = type;
    }

    void Update()
    {
        if (messageRun)
        {
            if (messageEchoTimer > 0.0f)
            {
                messageEchoTimer -= Time.deltaTime;
            }
            else
            {
                // The message appears on the first frame the timer is at or below zero, so a zero
                // delay shows it on the next Update.
                isActivate = true;
                //view message
                HideMenus(true);
                Debug.Log("MessageStart");
                Messges[messageType].gameObject.SetActive(true);
                messageRun = false;
            }
        }
    }

    public void MessageStop()
    {
        isActivate = false;
        HideMenus(false);

        Debug.Log("MessageStart");
        for (int i = 0; i < Messges.Length; i++)
        {
            if (Messges[i] != null)
            {
                Messges[i].gameObject.SetActive(false);
            }
        }
    }
}
