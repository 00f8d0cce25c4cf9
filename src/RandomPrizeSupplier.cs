/*
 * Picks random avatar prizes from bundles built out of this object's child transforms. A real draw
 * may hand out a character not yet bought, while a fake draw only picks a prize to show. Refresh
 * fills prizeList, which every draw indexes by the StoreDB bundle number, so it must run first.
 * GetPrize picks a bundle with GetBundleToDraw, then uses the persisted draw counter, the tuned
 * draw costs and the bought state in StoreDB to choose between a locked prize and a repeat of an
 * owned one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomPrizeSupplier : MonoBehaviour
{
    /// <summary>
    /// The outer index is the bundle number, taken from child order in Refresh. The inner index is
    /// the item within that bundle and must line up with StoreDB's item order for the same bundle.
    /// </summary>
    [SerializeField]
    private List<List<Prize>> prizeList;
    /// <summary>
    /// Last prize returned by a fake draw; real draws avoid repeating it as well as fake ones.
    /// </summary>
    private Prize lastFakePrize;
    /// <summary>
    /// Last prize returned by a real draw, set by GetPrizeForUnlock and GetUnlockPrize but not by
    /// the full-bundle branch in GetPrize.
    /// </summary>
    private Prize lastPrize;

    private void OnEnable()
    {
    }

    public void Refresh()
    {
        this.prizeList = new List<List<Prize>>();
        var bundle = 0;
        // Each direct child is one bundle, so child order sets the bundle numbers: the first child
        // becomes bundle 0.
        foreach (Transform item in transform)
        {
            this.prizeList.Add(new List<Prize>());
            // Collects AvatarPrize components anywhere under the child, including on the child
            // itself.
            var avatarPrizes = item.GetComponentsInChildren<AvatarPrize>();
            foreach (var avatarPrize in avatarPrizes)
            {
                if (avatarPrize == null)
                {
                    continue;
                }

                avatarPrize.Refresh();
                this.prizeList[bundle].Add(avatarPrize);
            }

            bundle++;
        }
    }

    public Prize GetRandomPrize()
    {
        return this.GetPrize(true);
    }

    public Prize GetFakeRandomPrize()
    {
        return this.GetPrize(false);
    }

    private int GetBundleToDraw(bool allowVIP)
    {
        var lastUnlockedBundle = this.LastUnLockBundleNumber();
        var value = Random.value;
        // VIP accounts always draw from the next locked bundle when allowVIP is true. Otherwise
        // the chance is the tuned percent, for example 25 gives value < 0.25. With every bundle
        // unlocked there is no next bundle.
        if (lastUnlockedBundle + 1 < Singleton<StoreDB>.Instance.GetBoundles().Length &&
            (value < this.GetBundleChanceProbabilities(lastUnlockedBundle + 1) / 100f || allowVIP && VIP.IsVIPAccount))
        {
            return lastUnlockedBundle + 1;
        }

        // With nothing unlocked (lastUnlockedBundle = -1), bundle 0 is returned. Otherwise the pick
        // is uniform over the unlocked bundles 0..lastUnlockedBundle.
        return lastUnlockedBundle != -1 ? Random.Range(0, lastUnlockedBundle + 1) : 0;
    }

    private int GetBundleChanceProbabilities(int bundle)
    {
        var bundlePercentValue = GTMParameters.GetBundlePercentValue();
        // With no more bundles than tuned percents, each bundle has its own entry; otherwise every
        // bundle shares the last entry. For example, 4 bundles and 3 percents give the third
        // percent for any bundle.
        if (Singleton<StoreDB>.Instance.GetBoundles().Length <= bundlePercentValue.Length)
        {
            return bundlePercentValue[bundle];
        }

        return bundlePercentValue[bundlePercentValue.Length - 1];
    }

    private int LastUnLockBundleNumber()
    {
        // Starts at -1 so the count of unlocked bundles becomes an index: 2 unlocked gives 1, none
        // gives -1. Which bundles are unlocked is not checked, so this is the last unlocked index
        // only when the unlocked ones come first.
        var lastUnlockedBundle = -1;
        var boundles = Singleton<StoreDB>.Instance.GetBoundles();
        foreach (var boundInfo in boundles)
        {
            if (boundInfo.IsUnLocked)
            {
                lastUnlockedBundle++;
            }
        }

        return lastUnlockedBundle;
    }

    private AvatarDefinitions.AvatarEnum GetAvatar(Prize prize)
    {
        // The cast holds for what Refresh stores, since it only adds AvatarPrize components.
        var avatarPrize = (AvatarPrize)prize;
        return avatarPrize.avatarEnum;
    }

    private int GetCharacter(int bundle)
    {
        // Range with int arguments excludes the maximum, so 5 items give an index from 0 to 4. The
        // count comes from StoreDB, not from prizeList.
        var itemsCount = this.ItemsCountInBoundle(bundle);
        return Random.Range(0, itemsCount);
    }

    private int IncrementDrawingNumber()
    {
        // Stores the incremented counter and returns the new value, so 4 becomes 5.
        return PlayerPrefsAdapter.HowManyDraw = PlayerPrefsAdapter.HowManyDraw + 1;
    }

    private Prize GetFakePrize()
    {
        int bundle;
        int character;
        // The bundle is chosen without the VIP override, and the draw repeats until it differs
        // from both the last fake prize and the last real prize. Neither the draw counter nor
        // lastPrize changes here.
        do
        {
            bundle = this.GetBundleToDraw(false);
            character = this.GetCharacter(bundle);
        } while (this.lastFakePrize == this.prizeList[bundle][character] ||
                 this.lastPrize == this.prizeList[bundle][character]);

        this.lastFakePrize = this.prizeList[bundle][character];
        return this.lastFakePrize;
    }

    private Prize GetPrizeForUnlock(int bundle)
    {
        // Holds the bundle's characters not yet bought, or one random item when all are bought, so
        // it is never empty for a bundle with items.
        List<Prize> lockPrizeList = this.GetLockPrizeList(bundle);
        int index;
        var tries = 0;
        var boughtCharacterCount = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetBoughtCharacterCount();
        while (true)
        {
            index = Random.Range(0, lockPrizeList.Count);
            var avatarPrize = (AvatarPrize)lockPrizeList[index];
            tries++;
            // A repeat of the last fake prize is rejected only while tries is below 10, so the
            // tenth pick is kept even if it repeats.
            if (this.lastFakePrize == lockPrizeList[index])
            {
                if (tries < 10)
                {
                    continue;
                }
            }

            // With exactly one bought character, the Monkey is rejected on every try, with no try
            // limit.
            if (boughtCharacterCount == 1 &&
                avatarPrize.avatarEnum == AvatarDefinitions.AvatarEnum.Monkey)
            {
                continue;
            }

            break;
        }

        // Only the chosen prize is remembered; nothing here marks it as bought.
        this.lastPrize = lockPrizeList[index];
        return lockPrizeList[index];
    }

    private int ItemsCountInBoundle(int bundle)
    {
        return Singleton<StoreDB>.Instance.GetItemsCountInBoundles(bundle, false);
    }

    private List<Prize> GetLockPrizeList(int bundle)
    {
        var itemsCount = this.ItemsCountInBoundle(bundle);
        var list = new List<Prize>();
        for (var i = 0; i < itemsCount; i++)
        {
            // Keeps the items whose avatar is not bought in this bundle.
            if (!Singleton<StoreDB>.Instance.GetBoundle(bundle).isCharacterBought(this.GetAvatar(this.prizeList[bundle][i])))
            {
                list.Add(this.prizeList[bundle][i]);
            }
        }

        if (list.Count == 0)
        {
            var index = Random.Range(0, this.ItemsCountInBoundle(bundle));
            list.Add(this.prizeList[bundle][index]);
        }

        return list;
    }

    private List<Prize> GetUnlockPrizeList(int bundle)
    {
        var list = new List<Prize>();
        // Walks every bundle up to and including the drawn one, so owned characters of earlier
        // bundles can also repeat.
        for (var i = 0; i <= bundle; i++)
        {
            var itemsCount = this.ItemsCountInBoundle(i);
            for (var j = 0; j < itemsCount; j++)
            {
                // Ownership is checked against each item's own bundle.
                if (!Singleton<StoreDB>.Instance.GetBoundle(i).isCharacterBought(this.GetAvatar(this.prizeList[i][j])))
                {
                    continue;
                }

                list.Add(this.prizeList[i][j]);
            }
        }

        return list;
    }

    private Prize GetUnlockPrize(int bundle)
    {
        var list = this.GetUnlockPrizeList(bundle);
        // With no owned character to repeat (the starter is not drawn), a locked one is given.
        if (list.Count == 0)
        {
            PlayerPrefsAdapter.HowManyDraw = 0;
            return this.GetPrizeForUnlock(bundle);
        }

        int index;
        var tries = 0;
        // As in GetPrizeForUnlock, a repeat is rejected only for the first 9 tries: with two owned
        // characters, the last prize and the last fake prize may be both of them.
        do
        {
            index = Random.Range(0, list.Count);
        } while ((this.lastPrize == list[index] || this.lastFakePrize == list[index]) && ++tries < 10);

        this.lastPrize = list[index];
        return list[index];
    }

    /// <summary>
    /// GetRandomPrize passes true and gets the real draw, while GetFakeRandomPrize passes false
    /// and gets a fake one.
    /// </summary>
    private Prize GetPrize(bool isRealPrize)
    {
        if (!isRealPrize)
        {
            return this.GetFakePrize();
        }

        var bundle = this.GetBundleToDraw(true);
        // The counter grows on every real draw before any branch runs, and the branches that give
        // a locked prize reset it to 0.
        var drawNumber = this.IncrementDrawingNumber();
        // Subtracts one when bundle 0 was drawn. For example, if 3 characters are unlocked in the
        // drawn bundle and bundle is 0, unlockedCount is 2.
        var unlockedCount = Singleton<StoreDB>.Instance.GetBoundle(bundle).HowManyUnlocked() -
                            (bundle == 0 ? 1 : 0);
        // The first real draw after this flag is set gives a locked prize and clears the flag.
        if (PlayerPrefsAdapter.FirstDrawAfterNewVersion)
        {
            PlayerPrefsAdapter.HowManyDraw = 0;
            PlayerPrefsAdapter.FirstDrawAfterNewVersion = false;
            return this.GetPrizeForUnlock(bundle);
        }

        // A bundle at or below the last unlocked index gives a locked character. Only the next
        // locked bundle returned by GetBundleToDraw goes on to the draw-cost rules.
        if (bundle < this.LastUnLockBundleNumber() + 1)
        {
            return this.GetPrizeForUnlock(bundle);
        }

        // When every item counts as unlocked, one of the first unlockedCount items is returned
        // without updating lastPrize or the counter.
        if (this.ItemsCountInBoundle(bundle) == unlockedCount)
        {
            return this.prizeList[bundle][Random.Range(0, unlockedCount)];
        }

        // The cost is a float, so only an exact match counts here. A VIP account takes this branch
        // whenever it gets this far.
        if (drawNumber == this.GetBundleCharactersDrawCost(bundle, unlockedCount) || VIP.IsVIPAccount)
        {
            PlayerPrefsAdapter.HowManyDraw = 0;
            return this.GetPrizeForUnlock(bundle);
        }

        // Random.value lies in 0..1, so a locked prize comes only once the draw count is within 1
        // of the cost. For example, cost 6.5 with drawNumber 6 gives a threshold of 0.5, about a
        // half chance. drawNumber 3 gives 3.5, which never passes, and a count past the cost gives
        // a negative threshold, which always passes.
        var threshold = this.GetBundleCharactersDrawCost(bundle, unlockedCount) - drawNumber;
        var value = Random.value;
        if (threshold <= value)
        {
            PlayerPrefsAdapter.HowManyDraw = 0;
            return this.GetPrizeForUnlock(bundle);
        }

        // Otherwise an owned character is repeated, and the counter keeps growing.
        return this.GetUnlockPrize(bundle);
    }

    private float GetBundleCharactersDrawCost(int bundle, int characters)
    {
        var bundleCharactersDrawCost = GTMParameters.GetBundleCharactersDrawCost(bundle);
        // Indexed by the unlocked count, falling back to the last entry when the bundle has more
        // items than entries or the count is past the end. For example, entries [3, 5, 8] for 3
        // items give 5 with 1 unlocked and 8 with 3 unlocked.
        if (this.ItemsCountInBoundle(bundle) <= bundleCharactersDrawCost.Length &&
            characters < bundleCharactersDrawCost.Length)
        {
            return bundleCharactersDrawCost[characters];
        }

        return bundleCharactersDrawCost[bundleCharactersDrawCost.Length - 1];
    }

    private int GetBundleCharactersProbabilities(int bundle, int character)
    {
        var characterPercentValue = GTMParameters.GetCharacterPercentValue(bundle);
        if (this.ItemsCountInBoundle(bundle) <= characterPercentValue.Length)
        {
            return characterPercentValue[character];
        }

        return characterPercentValue[characterPercentValue.Length - 1];
    }
}
