/*
 * Plays avatar animation triggers on every client: RunAnimation sends an RPC to all players, and
 * each player's RunAnimationLocal looks up the trigger name for the PlayerAnim and fires it on
 * every Animator in the sibling AvatarBody.
 */
using UnityEngine;
using System.Collections.Generic;
public class AvatarAnimator : MonoBehaviour
{
    AvatarBody avatarBody;
    /// <summary>
    /// Awake gives each PlayerAnim value an entry; a value without one would make the lookup in
    /// RunAnimationLocal throw.
    /// </summary>
    Dictionary<PlayerAnim, string> animDict = new Dictionary<PlayerAnim, string>();

    void Awake()
    {
        avatarBody = GetComponent<AvatarBody>();
        animDict.Add(PlayerAnim.Happy, "isHappy");
        animDict.Add(PlayerAnim.Scared, "isScared");
        animDict.Add(PlayerAnim.Excited, "isExcited");
        animDict.Add(PlayerAnim.JumpRight, "jumpRight");
        animDict.Add(PlayerAnim.JumpLeft, "jumpLeft");

    }

    public enum PlayerAnim
    {
        Happy,
        Scared,
        Excited,
        JumpRight,
        JumpLeft,
    }

    public void RunAnimation(PlayerAnim anim)
    {
        PhotonView.Get(this).RPC("RunAnimationLocal", PhotonTargets.All, anim);
    }
    [PunRPC]
    public void RunAnimationLocal(PlayerAnim anim)
    {
        foreach (Animator avatarAnimator in avatarBody.animatorArray)
        {
            avatarAnimator.SetTrigger(animDict[anim]);
        }
    }
}
