/// <summary>
/// Finds accessory templates by seed, or picks one at random by weight, and returns a copy of the
/// chosen template. Static callers reach one scene component through GetInstance, which finds it
/// and caches it. GenerateItem_FromSeed goes through GetUniqueAccessory to LoadAccessory. Both
/// lookups fall back to FallbackAccessory when nothing matches. Random picks use Unity's global
/// random state, which ForceSeed sets and each pick advances.
/// </summary>
[System.Serializable]
public class ItemGenerator_Accessory : UnityEngine.MonoBehaviour
{
    public Item_Accessory[] Accessories;
    private UnityEngine.Random rando;
    public IconGenerator iconGen;
    public Item_Accessory FallbackAccessory;

    [System.NonSerialized]
    private static ItemGenerator_Accessory _instance;

    public ItemGenerator_Accessory()
    {
        rando = new UnityEngine.Random();
    }

    public virtual void ForceSeed(float f)
    {
        // The float is truncated toward zero, so 2.9 becomes seed 2. This sets Unity's global
        // generator, which every caller shares.
        UnityEngine.Random.seed = (int)f;
    }

    public virtual Item_Accessory LoadAccessory(int seed)
    {
        Item_Accessory a;
        // Seed 999 returns null before any search, so it never reaches the fallback.
        if (seed == 999)
            return null;

        a = null;
        int i = 0;

        Item_Accessory[] accessoryArray = Accessories;

        for (int len = accessoryArray.Length; i < len; i++)
        {
            // Null entries are skipped. The first match in array order wins, so duplicate seeds
            // resolve to the earliest entry.
            if ((bool)accessoryArray[i] && accessoryArray[i].Seed == seed)
            {
                a = UnityEngine.Object.Instantiate<Item_Accessory>(accessoryArray[i]);
                if ((bool)a)
                    return a;
            }
        }

        // When no entry matches, the fallback copy is tagged with the requested seed and a note
        // asking for a report, so the item keeps its code.
        if ((bool)FallbackAccessory)
        {
            a = UnityEngine.Object.Instantiate<Item_Accessory>(FallbackAccessory);
            if ((bool)a)
            {
                a.ItemMainDescription = "Please report this missing accessory with item code: " + seed + " to support@mail.example";
                a.FlavorText = "Don't lose this item! It will be replaced when the issue if fixed.";
                a.Seed = seed;
            }
            return a;
        }

        return null;
    }

    public virtual Item_Accessory GetUniqueAccessory(int seed)
    {
        return LoadAccessory(seed);
    }

    public virtual Item_Accessory GetRandomAccessory()
    {
        Item_Accessory a = null;
        int totalWeight = 0;
        int cumulativeWeight = 0;

        int i;

        // Only positive weights count, so those entries can never be picked. If no weight is
        // positive, totalWeight is 0 and no entry matches.
        for (i = 0; i < Accessories.Length; i++)
            if (Accessories[i].weight > 0)
                totalWeight += Accessories[i].weight;

        int dice = UnityEngine.Random.Range(0, totalWeight);
        // Bumping the global seed after each draw makes later draws differ even right after
        // ForceSeed.
        UnityEngine.Random.seed += 1;

        for (i = 0; i < Accessories.Length; i++)
        {
            if (Accessories[i].weight <= 0)
                continue;

            // Dice is drawn from 0 to totalWeight-1; the exclusive upper bound gives each entry
            // exactly as many dice values as its weight. With weights
            // 3 and 2, dice 0-2 pick the first entry and 3-4 the second.
            if (dice >= cumulativeWeight && dice < cumulativeWeight + Accessories[i].weight)
            {
                a = UnityEngine.Object.Instantiate<Item_Accessory>(Accessories[i]);
                break;
            }
            cumulativeWeight += Accessories[i].weight;
        }

        // Unlike LoadAccessory, this returns the fallback template itself rather than an
        // instantiated copy.
        return (bool)a || !(bool)FallbackAccessory ? a : FallbackAccessory;
    }

    public static Item_Accessory GenerateItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        // The type argument is ignored; only the seed decides the result.
        return GetInstance().GetUniqueAccessory(seed);
    }

    public static ItemGenerator_Accessory GetInstance()
    {
        if (_instance == null)
        {
            // The scene is searched only while the cache is null. If nothing is found, an error is
            // logged, null is returned, and the search repeats on the next call.
            _instance = (ItemGenerator_Accessory)UnityEngine.Object.FindObjectOfType(typeof(ItemGenerator_Accessory));

            if (_instance == null)
            {
                UnityEngine.Debug.LogError(
                    "ItemGenerator_Accessory.GetInstance(): No ItemGenerator_Accessory component found!  Make sure there's exactly one in the scene somewhere if it will be used!"
                );
            }
        }

        return _instance;
    }
}
