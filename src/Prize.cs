/*
 * Base for winnable prizes. It exposes a serialized name, amount and sound. ApplyPrize and Refresh
 * are empty hooks that subclasses override.
 */
using UnityEngine;

public abstract class Prize : MonoBehaviour, IWinnable
{
  public enum PrizeTypeEnum
  {
    monster
  }

  [SerializeField] private string prizeName;
  [SerializeField] protected int ammount;
  [SerializeField] private AudioClip audioClip;

  public virtual string GetName()
  {
    return prizeName;
  }

  public virtual int GetAmmount()
  {
    return ammount;
  }

  public virtual AudioClip GetAudioClip()
  {
    return audioClip;
  }

  public virtual string GetAmmountAsString()
  {
    // An amount of 1 or less shows as empty text. For example, 3 becomes "3" and 1 becomes "".
    return ammount <= 1 ? string.Empty : ammount.ToString();
  }

  public virtual void ApplyPrize()
  {
  }

  public virtual void Refresh()
  {
  }

  public virtual PrizeTypeEnum GetPrizeTypeEnum()
  {
    return PrizeTypeEnum.monster;
  }
}
