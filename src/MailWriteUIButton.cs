/*
 * Opens the write window addressed to the local player, titled with the player's name.
 */
using UnityEngine;

// 写邮件
public class MailWriteUIButton : MonoBehaviour
{
    void OnClick()
    {
        MailDelegate.WriteMail(new CommonMailWriteCmd() { mTargetGUID = Player.PlayerBase.muGUID, mDefalutTitle = Player.PlayerBase.mszName });
    }
}
