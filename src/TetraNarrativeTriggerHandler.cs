/*
 * Maps narrative trigger names to actions that fire Animator triggers on six character animators.
 * Awake fills a name-to-delegate table, one block per animator, and each call to Trigger looks a
 * name up and invokes the matching delegate, passing the context through. The table has to be
 * filled before the first Trigger call; until then every non-empty name is reported as not found.
 * Apart from the no-op "delay" entry, almost every entry sets an Animator parameter spelled
 * exactly like its key.
 */
using UnityEngine;

using System.Collections.Generic;

using narrative.engine;

public sealed class TetraNarrativeTriggerHandler
    :
    NarrativeEngineTriggerHandler
{

    /// <summary>
    /// The animator fields are read only once, in Awake, and the delegates keep the references read
    /// then. Assigning a different Animator to any of these fields afterwards does not change which
    /// animator a trigger drives.
    /// </summary>
    public Animator joeAnimator;

    public Animator slimJimAnimator;

    public Animator KregarAnimator;

    public Animator HawkEyeAnimator;

    public Animator BigBobAnimator;

    public Animator ShopKeeperAnimator;


    /// <summary>
    /// Keys are compared with the default case-sensitive comparer, so the engine must send names
    /// with exactly this spelling and case. A single table holds the names for every character, so
    /// each name can belong to only one animator.
    /// </summary>
    Dictionary<string, TriggerFunc> triggers = new Dictionary<string, TriggerFunc>();

    public TetraNarrativeTriggerHandler() { }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key. A name repeated in any block
    /// would stop Awake at that entry and leave every later entry unregistered. A second Awake on
    /// the same instance would throw on the first entry.
    /// </summary>
    void Awake() {
        // Registered with an empty body so the name resolves and Trigger logs no error, while no
        // animator is touched.
        triggers.Add("delay", (ctx) => { });
        // Kregar --
        {
            // Each block copies its animator into a local a that its lambdas capture, and the
            // braces give every block its own a. If the field is unassigned, registration still
            // succeeds; the failure surfaces only when one of that block's triggers fires.
            var a = KregarAnimator;
            triggers.Add("KregarLookUpTalkOneOff", (ctx) => { a.SetTrigger("KregarLookUpTalkOneOff"); });
            triggers.Add("KregarLookUpAtSecondCharacterTalkOneOff", (ctx) => { a.SetTrigger("KregarLookUpAtSecondCharacterTalkOneOff"); });
            triggers.Add("KregerListenToOutSideCrew", (ctx) => { a.SetTrigger("KregerListenToOutSideCrew"); });
            triggers.Add("KregarOutOfScreen", (ctx) => { a.SetTrigger("KregarOutOfScreen"); });
            triggers.Add("KregarGlanceAtDoorOneOff", (ctx) => { a.SetTrigger("KregarGlanceAtDoorOneOff"); });
            triggers.Add("KregarGlanceAtPlayerOneOff", (ctx) => { a.SetTrigger("KregarGlanceAtPlayerOneOff"); });
            triggers.Add("KregarGlanceAtSecondCharacterOneOff", (ctx) => { a.SetTrigger("KregarGlanceAtSecondCharacterOneOff"); });
            triggers.Add("KregarGlanceAtWindowOneOff", (ctx) => { a.SetTrigger("KregarGlanceAtWindowOneOff"); });
            triggers.Add("KregerFixHairOneOff", (ctx) => { a.SetTrigger("KregerFixHairOneOff"); });
            triggers.Add("KregerOrderAttack", (ctx) => { a.SetTrigger("KregerOrderAttack"); });
            triggers.Add("KregarSaluteOneOff", (ctx) => { a.SetTrigger("KregarSaluteOneOff"); });
            triggers.Add("KregerSlamFist", (ctx) => { a.SetTrigger("KregerSlamFist"); });
            triggers.Add("KregarGlanceAtPlayerLongOneOff", (ctx) => { a.SetTrigger("KregarGlanceAtPlayerLongOneOff"); });
            triggers.Add("KregerNodNegativeOneOff", (ctx) => { a.SetTrigger("KregerNodNegativeOneOff"); });
            triggers.Add("KregerNodPositiveOneOff", (ctx) => { a.SetTrigger("KregerNodPositiveOneOff"); });
            triggers.Add("KregerNodNegativeClosedEyesOneOff", (ctx) => { a.SetTrigger("KregerNodNegativeClosedEyesOneOff"); });
            triggers.Add("KregarLookUpTalkContinueToLookOneOff", (ctx) => { a.SetTrigger("KregarLookUpTalkContinueToLookOneOff"); });
        }
        // Big Bob --
        {
            var a = BigBobAnimator;
            // Big Bob's keys all carry the BigBob prefix. That keeps them apart from the similar
            // nod and glance names used by the other characters in the shared table.
            triggers.Add("BigBobStandGlanceAtFirstCharacterOneOff", (ctx) => { a.SetTrigger("BigBobStandGlanceAtFirstCharacterOneOff"); });
            triggers.Add("BigBobStandGlanceAtPlayerOneOff", (ctx) => { a.SetTrigger("BigBobStandGlanceAtPlayerOneOff"); });
            triggers.Add("BigBobStandGlanceFingerUpOneOff", (ctx) => { a.SetTrigger("BigBobStandGlanceFingerUpOneOff"); });
            triggers.Add("BigBobOutOfScreen", (ctx) => { a.SetTrigger("BigBobOutOfScreen"); });
            triggers.Add("BigBobGlanceAtMiddleCharacter", (ctx) => { a.SetTrigger("BigBobGlanceAtMiddleCharacter"); });
            triggers.Add("BigBobBookPontificationOneOff", (ctx) => { a.SetTrigger("BigBobBookPontificationOneOff"); });
            triggers.Add("BigBobHandOnBook", (ctx) => { a.SetTrigger("BigBobHandOnBook"); });
            triggers.Add("BigBobLowerBookOneOff", (ctx) => { a.SetTrigger("BigBobLowerBookOneOff"); });
            triggers.Add("BigBobLookAtPlayerOneOff", (ctx) => { a.SetTrigger("BigBobLookAtPlayerOneOff"); });
            triggers.Add("BigBobLookAtPlayerLongOneOff", (ctx) => { a.SetTrigger("BigBobLookAtPlayerLongOneOff"); });
            triggers.Add("BigBobLookAtPlayerLongTiltOneOff", (ctx) => { a.SetTrigger("BigBobLookAtPlayerLongTiltOneOff"); });
            triggers.Add("BigBobNodPositiveLookUpOneOff", (ctx) => { a.SetTrigger("BigBobNodPositiveLookUpOneOff"); });
            triggers.Add("BigBobNodPositiveOneOff", (ctx) => { a.SetTrigger("BigBobNodPositiveOneOff"); });
            triggers.Add("BigBobNodPositiveLongOneOff", (ctx) => { a.SetTrigger("BigBobNodPositiveLongOneOff"); });
            triggers.Add("BigBobNodNegativeOneOff", (ctx) => { a.SetTrigger("BigBobNodNegativeOneOff"); });
            triggers.Add("BigBobNodNegativeLookUpOneOff", (ctx) => { a.SetTrigger("BigBobNodNegativeLookUpOneOff"); });
            triggers.Add("BigBobAdjustGlassesOneOff", (ctx) => { a.SetTrigger("BigBobAdjustGlassesOneOff"); });
            triggers.Add("BigBobAdjustGlassesLookUpOneOff", (ctx) => { a.SetTrigger("BigBobAdjustGlassesLookUpOneOff"); });
            triggers.Add("BigBobAdjustGlassesLookUpSecondTimeOneOff", (ctx) => { a.SetTrigger("BigBobAdjustGlassesLookUpSecondTimeOneOff"); });
            triggers.Add("BigBobLookAtPlayerTiltHeadOneOff", (ctx) => { a.SetTrigger("BigBobLookAtPlayerTiltHeadOneOff"); });
        }
        // HawkEye --
        {
            var a = HawkEyeAnimator;
            triggers.Add("HawkEyeTalkToFirstCharacterOneOff", (ctx) => { a.SetTrigger("HawkEyeTalkToFirstCharacterOneOff"); });
            triggers.Add("HawkEyeLookAtFirstCharacterOneOff", (ctx) => { a.SetTrigger("HawkEyeLookAtFirstCharacterOneOff"); });
            triggers.Add("HawkEyeTalkToPlayerOneOff", (ctx) => { a.SetTrigger("HawkEyeTalkToPlayerOneOff"); });
            triggers.Add("HawkEyeLookAtTableIdle", (ctx) => { a.SetTrigger("HawkeyeLookAtTableIdle"); });
            triggers.Add("HawkeyeGlanceToLeftOneOff", (ctx) => { a.SetTrigger("HawkeyeGlanceToLeftOneOff"); });
            triggers.Add("HawkeyeGlanceToFirstCharacter", (ctx) => { a.SetTrigger("HawkeyeGlanceToFirstCharacter"); });
            triggers.Add("HawkeyeGlanceToPlayer", (ctx) => { a.SetTrigger("HawkeyeGlanceToPlayer"); });
            triggers.Add("HawkeyeOrderAttackOneOff", (ctx) => { a.SetTrigger("HawkeyeOrderAttackOneOff"); });
            triggers.Add("HawkeyeSaluteOneOff", (ctx) => { a.SetTrigger("HawkeyeSaluteOneOff"); });
            triggers.Add("HawkeyeNodPositiveOneOff", (ctx) => { a.SetTrigger("HawkeyeNodPositiveOneOff"); });
            triggers.Add("HawkeyeNodPositiveWeightShiftOneOff", (ctx) => { a.SetTrigger("HawkeyeNodPositiveWeightShiftOneOff"); });
            triggers.Add("HawkeyeNodPositiveThinkingOneOff", (ctx) => { a.SetTrigger("HawkeyeNodPositiveThinkingOneOff"); });
            triggers.Add("HawkeyeNodNegativeOneOff", (ctx) => { a.SetTrigger("HawkeyeNodNegativeOneOff"); });
            triggers.Add("HawkeyeRubTempleOneOff", (ctx) => { a.SetTrigger("HawkeyeRubTempleOneOff"); });
            triggers.Add("HawkeyeTalkToPlayerHandOnHipOneOff", (ctx) => { a.SetTrigger("HawkeyeTalkToPlayerHandOnHipOneOff"); });
            triggers.Add("HawkeyeTalkToPlayerVariationOneOff", (ctx) => { a.SetTrigger("HawkeyeTalkToPlayerVariationOneOff"); });
            triggers.Add("HawkeyeWeightShiftOneOff", (ctx) => { a.SetTrigger("HawkeyeWeightShiftOneOff"); });
            triggers.Add("HawkeyeBrushOffShoulderOneOff", (ctx) => { a.SetTrigger("HawkeyeBrushOffShoulderOneOff"); });
        }
        // Shop Keeper --
        {
            var a = ShopKeeperAnimator;
            triggers.Add("ShopKeeperTradeAcceptOneOff", (ctx) => { a.SetTrigger("ShopKeeperTradeAcceptOneOff"); });
            triggers.Add("ShopKeeperTalkOneOff", (ctx) => { a.SetTrigger("ShopKeeperTalkOneOff"); });
            triggers.Add("ShopKeeperWaveOneOff", (ctx) => { a.SetTrigger("ShopKeeperWaveOneOff"); });
            triggers.Add("ShopKeeperShowOffGoodsOneOff", (ctx) => { a.SetTrigger("ShopKeeperShowOffGoodsOneOff"); });
            triggers.Add("ShopKeeperPetCatOneOff", (ctx) => { a.SetTrigger("ShopKeeperPetCatOneOff"); });
            triggers.Add("ShopKeeperNodAffirmitiveOneOff", (ctx) => { a.SetTrigger("ShopKeeperNodAffirmitiveOneOff"); });
            triggers.Add("ShopKeeperStartledByCatMjau", (ctx) => { a.SetTrigger("ShopKeeperStartledByCatMjau"); });
            triggers.Add("ShopKeeperNodNegativeOneOff", (ctx) => { a.SetTrigger("ShopKeeperNodNegativeOneOff"); });
            triggers.Add("ShopKeeperNodPositiveOneOff", (ctx) => { a.SetTrigger("ShopKeeperNodPositiveOneOff"); });
            triggers.Add("ShopKeeperHandsOnHipsOneOff", (ctx) => { a.SetTrigger("ShopKeeperHandsOnHipsOneOff"); });
        }
        // Joe --
        {
            var a = joeAnimator;
            triggers.Add("JoeRestHead", (ctx) => { a.SetTrigger("JoeRestHead"); });
            triggers.Add("JoeCrewEager", (ctx) => { a.SetTrigger("JoeCrewEager"); });
            triggers.Add("JoeIdle", (ctx) => { a.SetTrigger("JoeIdle"); });
            triggers.Add("JoeTired", (ctx) => { a.SetTrigger("JoeTired"); });
            triggers.Add("JoeMovingAbout", (ctx) => { a.SetTrigger("JoeMovingAbout"); });
            triggers.Add("JoeLook", (ctx) => { a.SetTrigger("JoeLook"); });
            triggers.Add("JoePosh", (ctx) => { a.SetTrigger("JoePosh"); });
            // These posh keys carry no Joe prefix but still live in the shared table. No other
            // character's block can register the same names, even though they go to joeAnimator.
            triggers.Add("IdlePoshBowToRight", (ctx) => { a.SetTrigger("IdlePoshBowToRight"); });
            triggers.Add("IdlePoshGlanceToRight", (ctx) => { a.SetTrigger("IdlePoshGlanceToRight"); });
            triggers.Add("IdlePoshGlanceToRightLight", (ctx) => { a.SetTrigger("IdlePoshGlanceToRightLight"); });
            triggers.Add("IdlePoshTalk", (ctx) => { a.SetTrigger("IdlePoshTalk"); });
            triggers.Add("IdlePoshGlanceToLeftLight", (ctx) => { a.SetTrigger("IdlePoshGlanceToLeftLight"); });
            triggers.Add("IdlePoshGlanceDownLight", (ctx) => { a.SetTrigger("IdlePoshGlanceDownLight"); });
            triggers.Add("JoeOutOfScreen", (ctx) => { a.SetTrigger("JoeOutOfScreen"); });
        }
        // Slim Jim --
        {
            var a = slimJimAnimator;
            // Most of Slim Jim's keys also lack a character prefix. If another animator needs an
            // animation with the same parameter name, it has to be registered under a different
            // key.
            triggers.Add("IdleBreath", (ctx) => { a.SetTrigger("IdleBreath"); });
            triggers.Add("IdleLookAtPlayer", (ctx) => { a.SetTrigger("IdleLookAtPlayer"); });
            triggers.Add("IdleLookToLeft", (ctx) => { a.SetTrigger("IdleLookToLeft"); });
            triggers.Add("IdlePickingNails", (ctx) => { a.SetTrigger("IdlePickingNails"); });
            triggers.Add("OneOffPickingNailsLookToLeft", (ctx) => { a.SetTrigger("OneOffPickingNailsLookToLeft"); });
            triggers.Add("OneOffPickingNailsLookAtPlayer", (ctx) => { a.SetTrigger("OneOffPickingNailsLookAtPlayer"); });
            triggers.Add("OneOffIdlePickingNailsLookToRight", (ctx) => { a.SetTrigger("OneOffIdlePickingNailsLookToRight"); });
            triggers.Add("OneOffLookToLeft", (ctx) => { a.SetTrigger("OneOffLookToLeft"); });
            triggers.Add("OneOffLookAtPlayer", (ctx) => { a.SetTrigger("OneOffLookAtPlayer"); });
            triggers.Add("OneOffLookToLeftDisapointed", (ctx) => { a.SetTrigger("OneOffLookToLeftDisapointed"); });
            triggers.Add("OneOffPickingNailsLookAtPlayerLight", (ctx) => { a.SetTrigger("OneOffPickingNailsLookAtPlayerLight"); });
            triggers.Add("SlimJimOutOfScreen", (ctx) => { a.SetTrigger("SlimJimOutOfScreen"); });
        }
    }

    /// <summary>
    /// Called by the engine for each named trigger: it resolves the name through the table built in
    /// Awake and runs that delegate. Failures are logged and the method returns normally instead of
    /// throwing, so a bad name skips only that one trigger.
    /// </summary>
    public override void Trigger(string triggerName, NarrativeEngineTriggerContext ctx) {
        if (string.IsNullOrEmpty(triggerName)) {
            // Logged as a warning rather than an error like an unknown name below. For a null
            // name, the format argument prints as empty text.
            Debug.LogWarningFormat("[TetraNarrativeTriggerHandler::Trigger] FAIL Trigger name is null/empty '{0}'", triggerName);
            return;
        }
        TriggerFunc f;
        // TryGetValue avoids the KeyNotFoundException that the indexer would throw for a name
        // Awake never registered.
        if (!triggers.TryGetValue(triggerName, out f)) {
            Debug.LogErrorFormat("[TetraNarrativeTriggerHandler::Trigger] FAIL Couldnt find trigger func for trigger '{0}'", triggerName);
            return;
        }
        // The context is passed through, but none of the delegates registered in Awake reads it.
        f(ctx);
    }

    /// <summary>
    /// Every table entry must match this signature. Because the delegate is nested and private,
    /// only this class can create entries.
    /// </summary>
    delegate void TriggerFunc(NarrativeEngineTriggerContext ctx);

}
