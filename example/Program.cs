// The host's part: loads the plug-in in the current directory (the game's folder), then crafts
// each prefab named on the command line as the local player.
using System;
using System.Linq;
using System.Reflection;
using PocaoLivre;

typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Plugin(), null);
Player jogador = Player.m_localPlayer = new Player();
jogador.m_inventory["Mel"] = 1;

foreach (string prefab in args)
{
    Recipe receita = new Recipe { m_item = new ItemDrop { name = prefab } };
    receita.m_item.m_itemData.m_shared.m_name = prefab;
    receita.m_resources["Mel"] = 1;
    jogador.m_knownRecipes.Add(prefab);
    int antes = jogador.CountItems(prefab);
    new InventoryGui().Craft(jogador, receita, null);
    Console.WriteLine(prefab + ": " + (jogador.CountItems(prefab) > antes ? "feito" : "recusado") + "; inventario: "
        + string.Join(", ", jogador.m_inventory.Select(par => par.Key + " x" + par.Value)));
}
