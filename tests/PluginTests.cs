/*
 * Checks when the plug-in lets a craft skip its material cost, using the stub game classes. Each
 * test reloads the plug-in as the host does, builds a recipe costing one Mel and crafts through
 * InventoryGui.Craft, reading log output from the redirected console. A free craft is expected for
 * a known MeadBaseMel recipe crafted new by the local player with the config left alone; each
 * theory row changes one of these and must cost as usual.
 */
using System;
using System.IO;
using System.Reflection;
using HarmonyLib;
using PocaoLivre;
using Xunit;

// One class: the tests share static state and the current directory.
public class PluginTests
{
    private readonly StringWriter log = new StringWriter();
    private readonly InventoryGui tela = new InventoryGui();
    /// <summary>
    /// xUnit makes a new instance for each test, so this replaces the static local player every
    /// time; the outroJogador rows craft with a different Player on purpose.
    /// </summary>
    private readonly Player jogador = Player.m_localPlayer = new Player();

    public PluginTests()
    {
        // Each test gets an empty temporary folder, so the relative config path resolves there and
        // a file written by one test never reaches another; with no file, the defaults apply.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(log);
    }

    // Loads the plug-in as the host does; returns a recipe for prefab costing one Mel.
    private static Recipe Carregar(string prefab)
    {
        // Harmony patches are process-wide, so patches from an earlier test are removed before
        // Awake applies them again; otherwise they would stack.
        new Harmony("renrivo.PocaoLivre").UnpatchAll("renrivo.PocaoLivre");
        // The stub base constructor reads the config when the Plugin is created, so any config
        // file has to be written before this call.
        typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Plugin(), null);
        Recipe receita = new Recipe { m_item = new ItemDrop { name = prefab } };
        receita.m_item.m_itemData.m_shared.m_name = prefab;
        receita.m_resources["Mel"] = 1;
        return receita;
    }

    [Fact]
    public void BaseConhecidaSaiSemMaterialEDepoisGastaNormal()
    {
        Recipe receita = Carregar("MeadBaseMel");
        jogador.m_knownRecipes.Add("MeadBaseMel");
        tela.Craft(jogador, receita, null);
        Assert.Equal(1, jogador.CountItems("MeadBaseMel"));
        // The player never held Mel, so 0 rather than -1 shows the craft charged nothing; the
        // stub's ConsumeResources would have subtracted down to -1.
        Assert.Equal(0, jogador.CountItems("Mel"));
        Assert.Contains("Base de pocao sem material: MeadBaseMel", log.ToString());
        // a discovery check still sees the missing Mel
        Assert.False(jogador.HaveRequirementItems(receita, true, 1));

        jogador.m_inventory["Mel"] = 1;
        jogador.ConsumeResources(receita.m_resources);
        // Outside a craft, ConsumeResources still spends normally: 1 becomes 0.
        Assert.Equal(0, jogador.CountItems("Mel"));
    }

    [Fact]
    public void DesligadoCustaComoSempre()
    {
        Directory.CreateDirectory("BepInEx/config");
        // The stub ConfigFile skips the line starting with '#', so only Ligado = false is read,
        // under the key "Geral.Ligado".
        File.WriteAllText("BepInEx/config/renrivo.PocaoLivre.cfg", "[Geral]\n# Ligado = true\nLigado = false\n");
        Recipe receita = Carregar("MeadBaseMel");
        jogador.m_knownRecipes.Add("MeadBaseMel");
        tela.Craft(jogador, receita, null);
        Assert.Equal(0, jogador.CountItems("MeadBaseMel"));

        jogador.m_inventory["Mel"] = 1;
        tela.Craft(jogador, receita, null);
        Assert.Equal(0, jogador.CountItems("Mel"));
    }

    // Without Mel the craft is refused; with one, the Mel is spent.
    [Theory]
    [InlineData("Salsicha", true, false, false)]
    [InlineData("Mead", true, false, false)]
    [InlineData("MeadBaseMel", false, false, false)]
    [InlineData("MeadBaseMel", true, true, false)]
    [InlineData("MeadBaseMel", true, false, true)]
    public void CustoNormalForaDaBaseConhecidaNova(string prefab, bool conhecida, bool upgrade, bool outroJogador)
    {
        Recipe receita = Carregar(prefab);
        Player quem = outroJogador ? new Player() : jogador;
        if (conhecida) quem.m_knownRecipes.Add(prefab);
        ItemDrop.ItemData item = upgrade ? new ItemDrop.ItemData() : null;
        // Counts what the craft produced: an upgrade raises m_quality from 1 to 2, giving 1; a new
        // craft adds to the inventory count instead.
        Func<int> feitos = () => upgrade ? item.m_quality - 1 : quem.CountItems(prefab);

        tela.Craft(quem, receita, item);
        // With no Mel, every row is refused, including the rows that differ from the free case in
        // only one way.
        Assert.Equal(0, feitos());

        quem.m_inventory["Mel"] = 1;
        tela.Craft(quem, receita, item);
        Assert.Equal(1, feitos());
        Assert.Equal(0, quem.CountItems("Mel"));
    }
}
