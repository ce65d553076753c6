// Stand-in for the host game's classes that the plug-in reads and patches.
using System.Collections.Generic;

public class ItemDrop : UnityEngine.MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public int m_quality = 1;
    }

    public class SharedData
    {
        public string m_name;
    }
}

public class Recipe
{
    public ItemDrop m_item;
    public Dictionary<string, int> m_resources = new Dictionary<string, int>();
}

public class Player : UnityEngine.MonoBehaviour
{
    public static Player m_localPlayer;
    public HashSet<string> m_knownRecipes = new HashSet<string>();
    public Dictionary<string, int> m_inventory = new Dictionary<string, int>();

    public bool IsRecipeKnown(string name)
    {
        return m_knownRecipes.Contains(name);
    }

    public int CountItems(string name)
    {
        return m_inventory.GetValueOrDefault(name);
    }

    /// <summary>
    /// This stub ignores discover and qualityLevel and always compares counts, unlike the game,
    /// where a discovery check looks at known materials and the quality level scales the amounts.
    /// </summary>
    public bool HaveRequirementItems(Recipe piece, bool discover, int qualityLevel)
    {
        foreach (KeyValuePair<string, int> material in piece.m_resources)
        {
            if (CountItems(material.Key) < material.Value) return false;
        }
        return true;
    }

    public void ConsumeResources(Dictionary<string, int> resources)
    {
        foreach (KeyValuePair<string, int> material in resources)
        {
            m_inventory[material.Key] = CountItems(material.Key) - material.Value;
        }
    }
}

public class InventoryGui : UnityEngine.MonoBehaviour
{
    private Recipe m_craftRecipe;
    private ItemDrop.ItemData m_craftUpgradeItem;

    // The craft button; upgradeItem is null for a new craft.
    public void Craft(Player player, Recipe recipe, ItemDrop.ItemData upgradeItem)
    {
        m_craftRecipe = recipe;
        m_craftUpgradeItem = upgradeItem;
        DoCrafting(player);
    }

    private void DoCrafting(Player player)
    {
        int qualityLevel = m_craftUpgradeItem == null ? 1 : m_craftUpgradeItem.m_quality + 1;
        if (!player.HaveRequirementItems(m_craftRecipe, false, qualityLevel)) return;
        player.ConsumeResources(m_craftRecipe.m_resources);
        string nome = m_craftRecipe.m_item.m_itemData.m_shared.m_name;
        if (m_craftUpgradeItem != null) m_craftUpgradeItem.m_quality = qualityLevel;
        else player.m_inventory[nome] = player.CountItems(nome) + 1;
    }
}
