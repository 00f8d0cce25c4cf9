/*
 * Runs a slot-machine style prize reel. StartPrizeMachine charges the new character cost and
 * builds a list of fake prizes with the real one at index itemAmmount - 1. It applies that prize
 * at once, and Update then scrolls a small pool of reused slots along an animation curve for
 * machineTime seconds. Select places the pooled slots and reskins them from prizeList as the reel
 * passes. When the timer ends, the winning sound plays and PrizeWonAnimation, if it is on the same
 * object, highlights the slot nearest the centre.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrizeMachine : MonoBehaviour
{
  /// <summary>
  /// This is set in Awake, so with several machines the one awoken last is returned.
  /// </summary>
  private static PrizeMachine instance;
  public static PrizeMachine Instance
  {
    get { return instance; }
  }

  [Header("Settings")]
  [SerializeField] private bool horizontal = true;
  [SerializeField] private float prizeItemSpacing = 10f;
  [SerializeField] private AnimationCurve selectedCurveOverTime;
  [SerializeField] private AnimationCurve snapCurve;
  [SerializeField] private int itemAmmount = 100;
  [SerializeField] private float machineTime = 5f;
  [Tooltip("It has to be even number")]
  [SerializeField] private int howManySpawn = 6;
  [SerializeField] private AudioClip prizeMachineClip;

  [Header("References")]
  [SerializeField] private GameObject prizeItemPrefab;
  [SerializeField] private GameObject prizeDB;
  [SerializeField] private GameObject content;
  [SerializeField] private RandomPrizeSupplier randomPrizeSupplier;
  [SerializeField] private StorePrizeSwitcher storePrizeSwitcher;
  [SerializeField] private StoreManager storeManager;

  private List<PrizeItemInteraction> prizeItemInteractionList;
  private List<Prize> prizeList;

  private Vector2 prizeItemSize;
  private float itemWidthWithSpacing;

  private float selected = 3f;
  private float prevSelected = -100f;


  private float velocity;
  private float timer;
  private float randomSelectedOffset;
  private bool working;
  /// <summary>
  /// This is the amount of the real prize, captured in FillPrizeList.
  /// </summary>
  private int lastWonAmmount;

  private void Awake()
  {
    instance = this;
  }

  private void Update()
  {
    if (working == false)
    {
      return;
    }

    // Dividing by machineTime makes timer reach 1 after machineTime seconds, which is 5 s with the
    // default.
    timer += Time.deltaTime / machineTime;
    prevSelected = selected;
    // The curve output is scaled by the item count, so the reel position is measured in items.
    selected = (selectedCurveOverTime.Evaluate(timer) * itemAmmount) + randomSelectedOffset;

    // A tick plays when the fractional part crosses 0.5 between frames. That is roughly once per
    // passing item, but several items passed in one frame give only one tick.
    if (prevSelected % 1 < 0.5 && selected % 1 >= 0.5)
    {
      Singleton<SoundManager>.Instance.PlayOther(OtherSounds.Roulette);
    }

    Select(selected);

    if (timer > 1f)
    {
      // This is cleared first so later frames skip this block and the reveal runs once.
      working = false;

      storePrizeSwitcher.OnPrizeMachineEnded();
      storeManager.characterGiftingManager.ShowLastRequestedCode(false);

      // Index itemAmmount - 1 is the entry FillPrizeList drew from GetRandomPrize, already applied
      // in StartPrizeMachine.
      var prize = prizeList[itemAmmount - 1];
      Singleton<SoundManager>.Instance.PlayOther(prize.GetAudioClip());

      var prizeWonAnimation = GetComponent<PrizeWonAnimation>();
      if (prizeWonAnimation != null)
      {
        prizeWonAnimation.StartAnimation(GetCenterItem(), prize);
      }
    }
  }

  private void OnDisable()
  {
    // The spawned slots are destroyed and the list is nulled, so the next Select spawns a fresh
    // pool.
    working = false;
    if (prizeItemInteractionList != null)
    {
      foreach (var item in prizeItemInteractionList)
      {
        Destroy(item.gameObject);
      }
    }
    prizeItemInteractionList = null;
  }

  public void StartPrizeMachine()
  {
    var newCharacterCost = Singleton<CoinsManager>.Instance.NewCharacterCost;
    Singleton<CoinsManager>.Instance.AddTotalCoins(-newCharacterCost, false);


    timer = 0f;
    randomSelectedOffset = 0;

    randomPrizeSupplier.Refresh();

    // This must come before ApplyPrize, which reads the winning entry from prizeList.
    FillPrizeList();
    ApplyPrize();

    // This is set last, because Update does nothing until it is true.
    working = true;
  }


  private void FillPrizeList()
  {
    if (prizeList != null)
    {
      prizeList.Clear();
    }
    else prizeList = new List<Prize>();

    // The extra howManySpawn / 2 entries cover slots ahead of the final position. With the
    // defaults, 103 entries are built, and the highest id Select asks for, 100 - 3 + 1 + 5 = 103,
    // maps to the last index.
    for (int i = 0; i < itemAmmount + (howManySpawn / 2); i++)
    {
      if (i == itemAmmount - 1)
      {
        var prize = randomPrizeSupplier.GetRandomPrize();
        this.prizeList.Add(prize);
        lastWonAmmount = prize.GetAmmount();
      }
      else
        this.prizeList.Add(randomPrizeSupplier.GetFakeRandomPrize());
    }
  }

  private void SpawnItems()
  {
    this.prizeItemInteractionList = new List<PrizeItemInteraction>();

    for (int i = 0; i < howManySpawn; i++)
    {
      GameObject prizeItem = Instantiate(prizeItemPrefab);
      prizeItem.transform.SetParent(this.content.transform);
      // SetParent keeps world scale by default, so the local scale is reset to 1.
      prizeItem.transform.localScale = new Vector3(1f, 1f, 1f);
      PrizeItemInteraction prizeItemInteraction = prizeItem.GetComponent<PrizeItemInteraction>();
      prizeItemInteractionList.Add(prizeItemInteraction);
    }

    // The spacing value is used as the full step between slot origins.
    itemWidthWithSpacing = this.prizeItemSpacing;
  }

  private void Select(float value)
  {
    // This is the fractional reel position plus the centre slot index. With 6 slots, v = frac + 2,
    // so slot 2 sits at zero when frac and its snap are both zero.
    float v = value - (int) value + howManySpawn / 2 - 1;
    // snapCurve is read on the fraction alone, so it shapes the motion within each one-item step.
    float snap = snapCurve.Evaluate(value - (int) value);
    v += snap;

    // Slots are spawned lazily here, on the first call after the component is enabled.
    if (prizeItemInteractionList == null)
    {
      SpawnItems();
    }

    for (int i = 0; i < this.prizeItemInteractionList.Count; i++)
    {
      PrizeItemInteraction prizeItemInteraction = prizeItemInteractionList[i];

      float offset = (i - v) * itemWidthWithSpacing;

      Vector3 tempPos = Vector3.zero;

      if (this.horizontal)
      {
        tempPos.x = offset;
      }
      else
      {
        tempPos.y = offset;
      }


      prizeItemInteraction.transform.localPosition = tempPos;

      // This maps slot i to a 1-based prize id. For example, value 47.3 with 6 slots gives ids 45
      // to 50, so slot 2 shows id 47, which is list index 46.
      int id = (int) value - howManySpawn / 2 + 1 + i;

      // Early in the spin, ids below 1 have no entry, and those slots keep their previous images.
      if (id < 1)
        continue;

      // Only avatar prizes are restyled; other prize types are moved but keep their images.
      var prize = prizeList[id - 1] as AvatarPrize;
      if (prize != null)
      {
        var bundle = Singleton<StoreDB>.Instance.GetBundleFromAvatar(prize.avatarEnum);
        // This reads the snapshot taken before the prize was applied, so the reel shows the won
        // avatar in its state from before the win.
        var isBought = isBoughtOldDict[prize.avatarEnum];
        var storeItem = Singleton<StoreDB>.Instance.GetStoreItem(prize.avatarEnum);

        prizeItemInteraction.iconImage.sprite = isBought ? storeItem.GetIcon() : storeItem.GetLockedIcon();
        prizeItemInteraction.iconImage.color = (isBought) ? Color.white : bundle.CharacterLock;

        prizeItemInteraction.nameImage.sprite = storeItem.bgNameSprite;
        prizeItemInteraction.bgImage.color = (!isBought) ? bundle.BgLock : bundle.BgUnLock;
      }
    }
  }

  private Dictionary<AvatarDefinitions.AvatarEnum, bool> isBoughtOldDict;

  private void ApplyPrize()
  {
    // The snapshot must come before ApplyPrize, which marks the won avatar as bought.
    SaveOldIsBought();

    prizeList[itemAmmount - 1].ApplyPrize();
    storeManager.Refresh();
  }

  private void SaveOldIsBought()
  {
    // This is rebuilt on each spin from the current store state.
    isBoughtOldDict = new Dictionary<AvatarDefinitions.AvatarEnum, bool>();
    var allAvatarStoreInfoList = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfoList();

    foreach (var i in allAvatarStoreInfoList)
    {
      isBoughtOldDict.Add(i.avatarEnum, i.isBought);
    }
  }

  /// <summary>
  /// Picks the slot whose local x (y when vertical) is nearest zero, the one the winner stops in.
  /// </summary>
  private RectTransform GetCenterItem()
  {
    float closestDistance = float.PositiveInfinity;
    RectTransform centerItem = null;
    foreach (var item in prizeItemInteractionList)
    {
      var localPosition = item.transform.localPosition;

      // The strict comparison keeps the earlier slot when two are tied.
      if (Mathf.Abs(horizontal ? localPosition.x : localPosition.y) < closestDistance)
      {
        closestDistance = Mathf.Abs(horizontal ? localPosition.x : localPosition.y);
        centerItem = item.GetComponent<RectTransform>();
      }
    }

    return centerItem;
  }

  public int GetLastWonAmmount()
  {
    return lastWonAmmount;
  }
}
