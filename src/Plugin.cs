/*
 * Lets the local player craft a known mead base with no ingredients, but only for new crafts.
 * Awake binds the on/off setting, finds two private InventoryGui fields by reflection and applies
 * every Harmony patch in the assembly. The HaveRequirementItems patch makes the requirement check
 * pass, so the craft can start. The DoCrafting patch then raises the shared static pularCusto flag
 * for the length of that call. While the flag is up, the ConsumeResources patch skips the real
 * consumption, so the order prefix, consume, postfix matters.
 */
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace PocaoLivre
{
    [BepInPlugin("renrivo.PocaoLivre", "Poção Livre", "1.0.1")]
    public class Plugin : BaseUnityPlugin
    {
        public static Plugin Inst;
        private ConfigEntry<bool> Ligado;

        // true só durante o craft de uma base conhecida, pra pular o consumo.
        public static bool pularCusto;
        public static FieldInfo CampoReceita;
        public static FieldInfo CampoUpgrade;

        private void Awake()
        {
            Inst = this;
            Ligado = Config.Bind("Geral", "Ligado", true,
                "Bases de pocao que voce ja conhece sao feitas sem gastar material. So no seu jogo.");

            // Either lookup can return null if the field is not found, and the DoCrafting prefix
            // then does nothing.
            CampoReceita = typeof(InventoryGui).GetField("m_craftRecipe",
                BindingFlags.NonPublic | BindingFlags.Instance);
            CampoUpgrade = typeof(InventoryGui).GetField("m_craftUpgradeItem",
                BindingFlags.NonPublic | BindingFlags.Instance);

            Harmony harmony = new Harmony("renrivo.PocaoLivre");
            harmony.PatchAll(typeof(Plugin).Assembly);
            Logger.LogInfo("Poção Livre 1.0.1");
        }

        public static bool Ativo()
        {
            // Inst is null until Awake runs, so patches hit before then fall through to the game's
            // normal behaviour.
            return Inst != null && Inst.Ligado.Value;
        }

        public void Avisar(string nome)
        {
            Logger.LogInfo("Base de pocao sem material: " + nome);
        }

        // a base de poção é conhecida pelo jogador, checada pelo
        // m_shared.m_name do item que a receita produz.
        public static bool BaseConhecida(Player jogador, Recipe receita)
        {
            if (jogador == null) return false;
            if (receita == null) return false;
            if (receita.m_item == null) return false;
            // A recipe only counts when the produced prefab's name starts with "MeadBase". The
            // length check keeps Substring from throwing on a shorter name such as "Mead".
            string nome = receita.m_item.name;
            if (nome == null) return false;
            if (nome.Length < 8) return false;
            if (nome.Substring(0, 8) != "MeadBase") return false;
            if (receita.m_item.m_itemData == null || receita.m_item.m_itemData.m_shared == null) return false;
            return jogador.IsRecipeKnown(receita.m_item.m_itemData.m_shared.m_name);
        }
    }

    // nega a falta de material direto pra base conhecida.
    [HarmonyPatch(typeof(Player), "HaveRequirementItems")]
    public static class ItensDaBase
    {
        private static bool Prefix(Player __instance, Recipe piece, bool discover, int qualityLevel, ref bool __result)
        {
            if (!Plugin.Ativo()) return true;
            // Discovery checks, upgrades (quality above 1) and other players keep the original
            // check.
            if (discover) return true;
            if (qualityLevel > 1) return true;
            if (__instance != Player.m_localPlayer) return true;
            if (!Plugin.BaseConhecida(__instance, piece)) return true;
            // Returning false skips the original method, so the caller sees __result as true.
            __result = true;
            return false;
        }
    }

    // Marco um flag no começo do DoCrafting e tiro ele no fim (Postfix),
    // e o ConsumeResources só não executa se esse flag estiver ligado.
    [HarmonyPatch(typeof(InventoryGui), "DoCrafting")]
    public static class CraftDaBase
    {
        private static void Prefix(InventoryGui __instance, Player player)
        {
            // Cleared first so a flag left up by a DoCrafting that threw before its postfix can't
            // carry over into this craft.
            Plugin.pularCusto = false;
            if (!Plugin.Ativo()) return;
            if (player != Player.m_localPlayer) return;
            if (Plugin.CampoUpgrade == null) return;
            if (Plugin.CampoReceita == null) return;
            // A non-null upgrade item means this craft is an upgrade, which always pays full cost.
            if (Plugin.CampoUpgrade.GetValue(__instance) != null) return;
            Recipe receita = Plugin.CampoReceita.GetValue(__instance) as Recipe;
            if (!Plugin.BaseConhecida(player, receita)) return;

            Plugin.pularCusto = true;
            Plugin.Inst.Avisar(receita.m_item.m_itemData.m_shared.m_name);
        }

        private static void Postfix()
        {
            // Lowered once the craft returns so later ConsumeResources calls spend normally.
            Plugin.pularCusto = false;
        }
    }

    [HarmonyPatch(typeof(Player), "ConsumeResources")]
    public static class NaoGastaBase
    {
        private static bool Prefix()
        {
            // While the flag is up, every ConsumeResources call is skipped, not only the one made
            // by this craft.
            return !Plugin.pularCusto;
        }
    }
}
