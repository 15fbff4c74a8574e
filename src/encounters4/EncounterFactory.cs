/*
 * Turns EncounterDataEntry records into playable Encounter objects, each holding a list of chunks
 * that pair narrative, player choices, delays, loot changes and battles. A public entry point
 * picks a builder by encounter type; every builder starts from an empty Encounter with its own
 * random generator, then fills its chunk list. An EncounterBuildContext carries the session, ship
 * type, source data, the encounter being built and any randomized gain and loss deltas, and
 * builders set those deltas before building choices because choice chunks and sub-encounters read
 * them. Choices that name a sub-encounter id are resolved against the encounters array and
 * expanded through CreateSubEncounter into their own chunk lists. Every chunk-creating delegate
 * comes from the config, and any failure logs an error and makes the whole build return null or
 * false.
 */
using encounters4.playerCommon;
using encounters4.playerHuman;


using EvbeDex;

using System.Collections.Generic;
using System.Linq;


using UnityEngine;

using static GameParameters.EncounterData;
using static GameParameters.LootTable;
using static GameParameters.ShipTable;

namespace encounters4
{

	public sealed class EncounterFactory
	{
		/// <summary>
		/// Supplies the GUI delay and the delegates every chunk type except parallel, sequential
		/// and delay chunks is created through.
		/// </summary>
		private readonly EncounterFactoryConfig config;


		/// <summary>
		/// Lookup table for sub-encounter ids referenced by choices; searched linearly by id in
		/// CreateChoice and CreateChoiceRisk.
		/// </summary>
		private readonly EncounterDataEntry[] encounters;


		/// <summary>
		/// Default setup: a one second GUI delay and delegates that simply construct the matching
		/// chunk class with their arguments unchanged.
		/// </summary>
		public EncounterFactory(EncounterDataEntry[] encounters)
		{
			this.config = new EncounterFactoryConfig
			{
				guiDelay = 1f,
				CreateChunkSwordFight = (Encounter e, Dictionary<SwordFightOutcome, EncounterChunk[]> outcomes) => new EncounterChunkSwordFight(e, outcomes),
				CreateChunkGotoPort = (Encounter e, LootTableEntry lootTable) => new EncounterChunkGotoPort(e, lootTable),
				CreateChunkNarrative = (Encounter e, string narrativeId, bool waitUntilFinished) => new EncounterChunkNarrative(e, narrativeId, waitUntilFinished),
				CreateChunkBattle = (Encounter e, EncounterChunk outcomes) => new EncounterChunkBattle(e, outcomes),
				CreateChunkAiChoice = (Encounter e, Dictionary<EncounterOutcome, EncounterChunk[]> karma, float aiCanTrade, bool choices) => new EncounterChunkAiChoice(e, karma, aiCanTrade, choices),
				CreateChunkPlayerChoice = (Encounter e, string title, string description, EncounterChoice[] choices, GameStateDelta lootGain, GameStateDelta lootLose) => new EncounterChunkPlayerChoice(e, title, description, choices, lootGain, lootLose),
				CreateChunkDeltaChange = (Encounter e, GameStateDelta deltaChange) => new EncounterChunkDeltaChange(e, deltaChange),
				CreateChunkSickCrewMember = (Encounter e) => new EncounterChunkSickCrewMember(e)
			};
			this.encounters = encounters;
		}


		/// <summary>
		/// Lets the caller supply its own delay and chunk delegates, so every chunk this factory
		/// builds through the config comes from those delegates.
		/// </summary>
		public EncounterFactory(EncounterFactoryConfig config, EncounterDataEntry[] encounters)
		{
			this.config = config;
			this.encounters = encounters;
		}


		/// <summary>
		/// Entry point for encounters that involve another ship; the ship type goes into the
		/// context and later drives text formatting and battle loot. Returns null for any type not
		/// listed below.
		/// </summary>
		public Encounter CreateShipEncounter(GameDataSession session, EncounterDataEntry encounterData, TetraAiShipType shipType)
		{
			Debug.LogFormat("[EncounterFactory::Create] start creating encounter '{0}'", new object[]
			{
				encounterData.id
			});
			// The context is built fresh per call, so deltas rolled for one encounter never leak
			// into another.
			EncounterBuildContext ctx = new EncounterBuildContext
			{
				session = session,
				shipType = shipType,
				encounterData = encounterData
			};
			switch (encounterData.encounterType)
			{
			case EncounterType.Loot:
				return this.CreateEncounterLoot(ctx);
			case EncounterType.ShipIgnore:
				return this.CreateEncounterShipIgnore(ctx);
			case EncounterType.ShipAttack:
			// Attack, Orlogg and GhostShip all share one builder; any difference between them has
			// to come from their data entries and sub-encounters.
			case EncounterType.Orlogg:
			case EncounterType.GhostShip:
				return this.CreateEncounterShipAttack(ctx);
			case EncounterType.ShipThreat:
				return this.CreateEncounterShipThreat(ctx);
			case EncounterType.ShipTrade:
				return this.CreateEncounterShipTrade(ctx);
			// Unknown types, including the non-ship types handled by CreateNonShipEncounter, end
			// here with an error log and a null result the caller has to check.
			default:
				Debug.LogErrorFormat("[EncounterFactory::CreateShipEncounter] Failed creating encounter of type '{0}'", new object[]
				{
					encounterData.encounterType
				});
				return null;
			}
		}


		/// <summary>
		/// Entry point for encounters without a ship; shipType is left at its default in the
		/// context, and that default is what CreateEncounterEmpty and FormatString receive.
		/// </summary>
		public Encounter CreateNonShipEncounter(GameDataSession session, EncounterDataEntry encounterData)
		{
			Debug.LogFormat("[EncounterFactory::Create] start creating encounter '{0}'", new object[]
			{
				encounterData.id
			});
			EncounterBuildContext ctx = new EncounterBuildContext
			{
				session = session,
				encounterData = encounterData
			};
			switch (encounterData.encounterType)
			{
			case EncounterType.Info:
				return this.CreateEncounterInfo(ctx);
			case EncounterType.Loot:
				return this.CreateEncounterLoot(ctx);
			case EncounterType.Flaskpost:
				// Flaskpost reuses the Info layout, so it differs from Info only through its data
				// entry.
				return this.CreateEncounterInfo(ctx);
			case EncounterType.LootCargo:
			case EncounterType.LootFood:
			case EncounterType.LootGold:
			case EncounterType.LootWeapon:
			case EncounterType.LootVoodoo:
			case EncounterType.LostSailor:
				return this.CreateEncounterLoot(ctx);
			case EncounterType.LootRisk:
			case EncounterType.LootCargoRisk:
			case EncounterType.LootFoodRisk:
			case EncounterType.LootGoldRisk:
			case EncounterType.Shipwreck:
				return this.CreateEncounterLootRisk(ctx);
			case EncounterType.Port:
				return this.CreateEncounterPort(ctx);
			case EncounterType.SwordFight:
				return this.CreateEncounterSwordFight(ctx);
			default:
				Debug.LogErrorFormat("[EncounterFactory::Create] Failed creating encounter of type '{0}'", new object[]
				{
					encounterData.encounterType
				});
				return null;
			}
		}


		/// <summary>
		/// Copies identity fields from the data entry and gives the encounter a new
		/// TetraMath.Random; all later loot rolls, risk rolls and text formatting for this
		/// encounter draw from that one generator, so call order affects results.
		/// </summary>
		private Encounter CreateEncounterEmpty(EncounterBuildContext ctx)
		{
			return new Encounter
			{
				id = ctx.encounterData.id,
				encounterType = ctx.encounterData.encounterType,
				session = ctx.session,
				rng = new TetraMath.Random(),
				faction = ctx.encounterData.encounterFaction,
				shipType = ctx.shipType
			};
		}


		/// <summary>
		/// Builds narrative and a delayed choice paired in one EncounterChunkParallel. No loot
		/// deltas are rolled here, so the choice chunk gets empty gain and loss deltas.
		/// </summary>
		private Encounter CreateEncounterInfo(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			// Filling array slots through out parameters means a failure leaves the slot null, but
			// the method returns before that array is used.
			if (!this.CreateChunkNarrativeEntry(ctx, out parallelChunks[0]))
			{
				return null;
			}
			if (!this.CreateChunkChoice(ctx, ctx.encounterData, out parallelChunks[1]))
			{
				return null;
			}
			// Wraps the choice so it follows a delay of config.guiDelay, which is one second with
			// the default constructor.
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			return ctx.encounter;
		}


		/// <summary>
		/// Loot layout: the narrative does not wait (false), the deltas are rolled, a pure loss is
		/// capped, then the delayed choice is paired with the narrative.
		/// </summary>
		private Encounter CreateEncounterLoot(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			// Checked here rather than through CreateChunkNarrativeEntry because this narrative
			// chunk is created with waitUntilFinished set to false.
			if (string.IsNullOrEmpty(ctx.encounterData.narrativeEntry))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateEncounterLoot] missing field 'narrativeEntry'", new object[0]);
				return null;
			}
			parallelChunks[0] = this.config.CreateChunkNarrative(ctx.encounter, ctx.encounterData.narrativeEntry, false);
			if (ctx.encounterData.lootGain != null)
			{
				ctx.deltaGain = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootGain);
			}
			if (ctx.encounterData.lootLose != null)
			{
				ctx.deltaLose = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootLose);
			}
			// The cap applies only to pure-loss entries; when lootGain is also present the rolled
			// loss is kept as is.
			if (ctx.encounterData.lootGain == null && ctx.encounterData.lootLose != null)
			{
				System.Action<Inventory.CargoType> capLoss = delegate (Inventory.CargoType cargoType)
				{
					// If the rolled loss is at least what the session holds, it becomes half the
					// held amount rounded up: holding 7 food with a rolled loss of 9 gives
					// CeilToInt(3.5) = 4; holding 0 gives 0.
					if (ctx.deltaLose.inventoryAmount[(Inventory.InventoryType)cargoType] >= ctx.session.GetInventoryAmount((Inventory.InventoryType)cargoType))
					{
						ctx.deltaLose.inventoryAmount[(Inventory.InventoryType)cargoType] = Mathf.CeilToInt(0.5f * ctx.session.GetInventoryAmount((Inventory.InventoryType)cargoType));
					}
				};
        // Only Ammo and Food are capped; other inventory types keep their rolled loss.
        capLoss(Inventory.CargoType.Ammo);
        capLoss(Inventory.CargoType.Food);
			}
			// Must run after the deltas are rolled, because CreateChunkChoice shows ctx.deltaGain
			// and ctx.deltaLose and sub-encounters such as LootExchange read them as well.
			if (!this.CreateChunkChoice(ctx, ctx.encounterData, out parallelChunks[1]))
			{
				return null;
			}
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			return ctx.encounter;
		}


		/// <summary>
		/// Risk layout with exactly two choices: a plain first choice and a second one whose
		/// outcome sub-encounter is decided by a roll while the encounter is being built.
		/// </summary>
		private Encounter CreateEncounterLootRisk(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			if (!this.CreateChunkNarrativeEntry(ctx, out parallelChunks[0]))
			{
				return null;
			}
			if (ctx.encounterData.lootGain != null)
			{
				ctx.deltaGain = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootGain);
			}
			if (ctx.encounterData.lootLose != null)
			{
				ctx.deltaLose = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootLose);
			}
			// Checked before any choice is built, so a missing prompt fails the encounter before
			// sub-encounters are expanded.
			if (string.IsNullOrEmpty(ctx.encounterData.choiceText))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateEncounterLootRisk] missing choice text", new object[0]);
				return null;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// Formats the prompt with this encounter's own id, faction and ship type, drawing from
			// the encounter's generator.
			stringBuilder.AppendLine(EncounterUtils.FormatString(ctx.encounter.rng, ctx.encounterData.id, ctx.encounterData.encounterFaction, ctx.shipType, ctx.encounterData.choiceText));
			EncounterChoice[] choices = new EncounterChoice[2];
			if (!this.CreateChoice(ctx, ctx.encounterData.choiceSubEncounter1, ctx.encounterData.choiceLocation1, ctx.encounterData.choiceIcon1, ctx.encounterData.choiceText1, out choices[0]))
			{
				return null;
			}
			// The roll happens now, not when the player clicks: with pRiskOfSickness 0.25, a roll
			// of 0.1 selects choiceSubEncounter2 and a roll of 0.6 selects choiceSubEncounter3.
			// The button shown is the same either way.
			int subEncounterId = (ctx.encounter.rng.Rand01() < ctx.encounterData.lootGain.pRiskOfSickness) ? ctx.encounterData.choiceSubEncounter2 : ctx.encounterData.choiceSubEncounter3;
			// Choice 2's location, icon and text are used whichever sub-encounter the roll picked;
			// pRisk is passed so the button text can show the chance.
			if (!this.CreateChoiceRisk(ctx, subEncounterId, ctx.encounterData.choiceLocation2, ctx.encounterData.choiceIcon2, ctx.encounterData.choiceText2, ctx.encounterData.lootGain.pRiskOfSickness, out choices[1]))
			{
				return null;
			}
			// Passes null gain and loss deltas, unlike CreateChunkChoice, so this choice screen is
			// built without the loot deltas.
			parallelChunks[1] = this.config.CreateChunkPlayerChoice(ctx.encounter, ctx.encounterData.title, stringBuilder.ToString(), choices, null, null);
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			return ctx.encounter;
		}


		/// <summary>
		/// Port layout runs in sequence through the encounter's chunk list: the waiting narrative,
		/// then a go-to-port chunk given the entry's lootGain as it stands, which may be null.
		/// </summary>
		private Encounter CreateEncounterPort(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			EncounterChunk narrativeChunk;
			if (!this.CreateChunkNarrativeEntry(ctx, out narrativeChunk))
			{
				return null;
			}
			ctx.encounter.chunks.Add(narrativeChunk);
			ctx.encounter.chunks.Add(this.config.CreateChunkGotoPort(ctx.encounter, ctx.encounterData.lootGain));
			return ctx.encounter;
		}


		/// <summary>
		/// Sword fight layout: a waiting narrative, then one sword fight chunk holding an outcome
		/// map with an entry for each of the eight outcomes created below.
		/// </summary>
		private  Encounter CreateEncounterSwordFight(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			EncounterChunk narrativeChunk;
			if (!this.CreateChunkNarrativeEntry(ctx, out narrativeChunk))
			{
				return null;
			}
			ctx.encounter.chunks.Add(narrativeChunk);
			// A single empty delta is shared as gain and loss by every chunk that has no reward.
			GameStateDelta empty = new GameStateDelta();
			Dictionary<SwordFightOutcome, EncounterChunk[]> outcomeChunks = new Dictionary<SwordFightOutcome, EncounterChunk[]>();
			EncounterChunk defeatChunk;
			// The four defeat levels below all map to this one chunk instance rather than four
			// separate chunks.
			if (!this.CreateChunkDeltaChangeVisualized(ctx, "NoShip_Fencing_Failure", "Encounter/SwordFight/Lose/Title", "Encounter/SwordFight/Lose", "Encounter/ChoiceText/Arrr", empty, empty, out defeatChunk))
			{
				return null;
			}
			outcomeChunks.Add(SwordFightOutcome.PlayerDefeatLevel0, new EncounterChunk[]
			{
				defeatChunk
			});
			outcomeChunks.Add(SwordFightOutcome.PlayerDefeatLevel1, new EncounterChunk[]
			{
				defeatChunk
			});
			outcomeChunks.Add(SwordFightOutcome.PlayerDefeatLevel2, new EncounterChunk[]
			{
				defeatChunk
			});
			outcomeChunks.Add(SwordFightOutcome.PlayerDefeatLevel3, new EncounterChunk[]
			{
				defeatChunk
			});
			EncounterChunk victoryLevel0Chunk;
			// Victory level 0 is built with the same narrative, title, text and empty deltas as
			// the defeat chunk, so it grants nothing.
			if (!this.CreateChunkDeltaChangeVisualized(ctx, "NoShip_Fencing_Failure", "Encounter/SwordFight/Lose/Title", "Encounter/SwordFight/Lose", "Encounter/ChoiceText/Arrr", empty, empty, out victoryLevel0Chunk))
			{
				return null;
			}
			outcomeChunks.Add(SwordFightOutcome.PlayerVictoryLevel0, new EncounterChunk[]
			{
				victoryLevel0Chunk
			});
			// Rewards for levels 1 to 3 are rolled now from three fixed loot tables, so the amount
			// is fixed before the fight starts.
			GameStateDelta rewardLevel1 = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, GameParameters.LootTable.swordFightReward1);
			EncounterChunk victoryLevel1Chunk;
			if (!this.CreateChunkDeltaChangeVisualized(ctx, "NoShip_Fencing_Success", "Encounter/SwordFight/Win/Title", "Encounter/SwordFight/Win", "Encounter/ChoiceText/Arrr", rewardLevel1, empty, out victoryLevel1Chunk))
			{
				return null;
			}
			outcomeChunks.Add(SwordFightOutcome.PlayerVictoryLevel1, new EncounterChunk[]
			{
				victoryLevel1Chunk
			});
			GameStateDelta rewardLevel2 = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, GameParameters.LootTable.swordFightReward2);
			EncounterChunk victoryLevel2Chunk;
			if (!this.CreateChunkDeltaChangeVisualized(ctx, "NoShip_Fencing_Success", "Encounter/SwordFight/Win/Title", "Encounter/SwordFight/Win", "Encounter/ChoiceText/Arrr", rewardLevel2, empty, out victoryLevel2Chunk))
			{
				return null;
			}
			outcomeChunks.Add(SwordFightOutcome.PlayerVictoryLevel2, new EncounterChunk[]
			{
				victoryLevel2Chunk
			});
			GameStateDelta rewardLevel3 = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, GameParameters.LootTable.swordFightReward3);
			EncounterChunk victoryLevel3Chunk;
			if (!this.CreateChunkDeltaChangeVisualized(ctx, "NoShip_Fencing_Success", "Encounter/SwordFight/Win/Title", "Encounter/SwordFight/Win", "Encounter/ChoiceText/Arrr", rewardLevel3, empty, out victoryLevel3Chunk))
			{
				return null;
			}
			outcomeChunks.Add(SwordFightOutcome.PlayerVictoryLevel3, new EncounterChunk[]
			{
				victoryLevel3Chunk
			});
			// Adding a duplicate key to the dictionary above would throw, so each outcome may
			// appear only once.
			ctx.encounter.chunks.Add(this.config.CreateChunkSwordFight(ctx.encounter, outcomeChunks));
			return ctx.encounter;
		}


		/// <summary>
		/// Same layout as Info: narrative and delayed choice in parallel, with no deltas rolled;
		/// what ignoring the ship does comes from the sub-encounters its choices reference.
		/// </summary>
		private Encounter CreateEncounterShipIgnore(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			if (!this.CreateChunkNarrativeEntry(ctx, out parallelChunks[0]))
			{
				return null;
			}
			if (!this.CreateChunkChoice(ctx, ctx.encounterData, out parallelChunks[1]))
			{
				return null;
			}
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			return ctx.encounter;
		}


		/// <summary>
		/// Same body as ShipIgnore; a fight comes from a choice whose sub-encounter is of type
		/// ShipBattle.
		/// </summary>
		private Encounter CreateEncounterShipAttack(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			if (!this.CreateChunkNarrativeEntry(ctx, out parallelChunks[0]))
			{
				return null;
			}
			if (!this.CreateChunkChoice(ctx, ctx.encounterData, out parallelChunks[1]))
			{
				return null;
			}
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			return ctx.encounter;
		}


		/// <summary>
		/// Like Loot but the narrative waits and no loss cap is applied; deltas are rolled before
		/// the choice is built so it can show them.
		/// </summary>
		private Encounter CreateEncounterShipThreat(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			if (!this.CreateChunkNarrativeEntry(ctx, out parallelChunks[0]))
			{
				return null;
			}
			if (ctx.encounterData.lootGain != null)
			{
				ctx.deltaGain = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootGain);
			}
			if (ctx.encounterData.lootLose != null)
			{
				ctx.deltaLose = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootLose);
			}
			if (!this.CreateChunkChoice(ctx, ctx.encounterData, out parallelChunks[1]))
			{
				return null;
			}
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			
			return ctx.encounter;
		}


		/// <summary>
		/// Same steps as ShipThreat; the trade itself is carried out by a LootExchange
		/// sub-encounter applying the deltas rolled here.
		/// </summary>
		private Encounter CreateEncounterShipTrade(EncounterBuildContext ctx)
		{
			ctx.encounter = this.CreateEncounterEmpty(ctx);
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			if (!this.CreateChunkNarrativeEntry(ctx, out parallelChunks[0]))
			{
				return null;
			}
			if (ctx.encounterData.lootGain != null)
			{
				ctx.deltaGain = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootGain);
			}
			if (ctx.encounterData.lootLose != null)
			{
				ctx.deltaLose = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, ctx.encounterData.lootLose);
			}
			if (!this.CreateChunkChoice(ctx, ctx.encounterData, out parallelChunks[1]))
			{
				return null;
			}
			parallelChunks[1] = this.CreateChunkDelay(ctx, this.config.guiDelay, parallelChunks[1]);
			ctx.encounter.chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			
			return ctx.encounter;
		}


		/// <summary>
		/// Appends the chunks for one sub-encounter to the caller's list. The handlers it calls
		/// build further choices only with id 0, so expansion never goes deeper than one level.
		/// Unknown types log and return false.
		/// </summary>
		public bool CreateSubEncounter(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, List<EncounterChunk> chunks)
		{
			EncounterType encounterType = subEncounterData.encounterType;
			switch (encounterType)
			{
			case EncounterType.ShipBattle:
				return this.SubEncounterBattle(ctx, subEncounterData, chunks);
			case EncounterType.LootDecline:
				return this.LootDecline(ctx, subEncounterData, chunks);
			case EncounterType.LootExchange:
				return this.LootExchange(ctx, subEncounterData, chunks);
			case EncounterType.LootRiskSuccess:
				return this.LootRiskSuccess(ctx, subEncounterData, chunks);
			case EncounterType.LootRiskFail:
				return this.LootRiskFail(ctx, subEncounterData, chunks);
			default:
				Debug.LogErrorFormat("[EncounterFactory::CreateSubEncounter] Failed creating sub encounter of type '{0}'", new object[]
				{
					subEncounterData.encounterType
				});
				return false;
			}
		}


		/// <summary>
		/// Adds a waiting narrative and then a battle chunk that holds the post-battle victory
		/// chunk. Loot comes from the ship table entry for ctx.shipType, not from this
		/// sub-encounter's own loot fields.
		/// </summary>
		private bool SubEncounterBattle(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, List<EncounterChunk> chunks)
		{
			if (string.IsNullOrEmpty(subEncounterData.narrativeEntry))
			{
				Debug.LogErrorFormat("[EncounterFactory::SubEncounterBattle] missing field 'narrativeEntry'", new object[0]);
				return false;
			}
			
			EncounterChunk narrativeChunk = this.config.CreateChunkNarrative(ctx.encounter, subEncounterData.narrativeEntry, true);
			chunks.Add(narrativeChunk);
			EncounterChunk victoryChunk;
			ShipTableEntry shipTableEntry = EncounterUtils.CalcShipTableEntryFromType(ctx.shipType);
			GameStateDelta deltaGain = EncounterUtils.RandomizeLoot(ctx.session, ctx.encounter.rng, shipTableEntry.lootTable);
			// The victory screen shows no loss, so the applied change is just the rolled battle
			// loot.
			GameStateDelta deltaLose = new GameStateDelta();
			if (!this.CreateChunkDeltaChangeVisualized(ctx, "ShipEncounter_BattleVictory", "Encounter/PostBattle/Title", "Encounter/PostBattle/BattleWon01", "Encounter/ChoiceText/Arrr", deltaGain, deltaLose, out victoryChunk))
			{
				return false;
			}
			EncounterChunk battleChunk = this.config.CreateChunkBattle(ctx.encounter, victoryChunk);
			chunks.Add(battleChunk);
			return true;
		}


		/// <summary>
		/// Decline adds only a non-waiting narrative; no deltas are applied.
		/// </summary>
		private bool LootDecline(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, List<EncounterChunk> chunks)
		{
			if (string.IsNullOrEmpty(subEncounterData.narrativeEntry))
			{
				Debug.LogErrorFormat("[EncounterFactory::LootDecline] missing field 'narrativeEntry'", new object[0]);
				return false;
			}
			EncounterChunk narrativeChunk = this.config.CreateChunkNarrative(ctx.encounter, subEncounterData.narrativeEntry, false);
			chunks.Add(narrativeChunk);
			
			return true;
		}


		/// <summary>
		/// Pairs the narrative with a chunk applying the net change gain - loss; missing deltas
		/// count as empty, so a pure gain entry applies just the gain.
		/// </summary>
		private bool LootExchange(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, List<EncounterChunk> chunks)
		{
			GameStateDelta gain = (ctx.deltaGain == null) ? new GameStateDelta() : ctx.deltaGain;
			GameStateDelta loss = (ctx.deltaLose == null) ? new GameStateDelta() : ctx.deltaLose;
			if (string.IsNullOrEmpty(subEncounterData.narrativeEntry))
			{
				Debug.LogErrorFormat("[EncounterFactory::LootExchange] missing field 'narrativeEntry'", new object[0]);
				return false;
			}
			
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			parallelChunks[0] = this.config.CreateChunkNarrative(ctx.encounter, subEncounterData.narrativeEntry, false);
			parallelChunks[1] = this.config.CreateChunkDeltaChange(ctx.encounter, gain - loss);
			chunks.Add(new EncounterChunkParallel(ctx.encounter, parallelChunks));
			return true;
		}


		/// <summary>
		/// Shows the rolled deltas with this sub-encounter's narrativeEntry as narrative id, title,
		/// choiceText as body and choiceText1 as button label, then applies the net change.
		/// </summary>
		private bool LootRiskSuccess(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, List<EncounterChunk> chunks)
		{
			GameStateDelta deltaGain = (ctx.deltaGain == null) ? new GameStateDelta() : ctx.deltaGain;
			GameStateDelta deltaLose = (ctx.deltaLose == null) ? new GameStateDelta() : ctx.deltaLose;
			EncounterChunk deltaChunk;
			if (!this.CreateChunkDeltaChangeVisualized(ctx, subEncounterData.narrativeEntry, subEncounterData.title, subEncounterData.choiceText, subEncounterData.choiceText1, deltaGain, deltaLose, out deltaChunk))
			{
				return false;
			}
			chunks.Add(deltaChunk);
			return true;
		}


		/// <summary>
		/// Identical to LootRiskSuccess except that a sick crew member chunk is appended after the
		/// delta change.
		/// </summary>
		private bool LootRiskFail(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, List<EncounterChunk> chunks)
		{
			GameStateDelta deltaGain = (ctx.deltaGain == null) ? new GameStateDelta() : ctx.deltaGain;
			GameStateDelta deltaLose = (ctx.deltaLose == null) ? new GameStateDelta() : ctx.deltaLose;
			EncounterChunk deltaChunk;
			if (!this.CreateChunkDeltaChangeVisualized(ctx, subEncounterData.narrativeEntry, subEncounterData.title, subEncounterData.choiceText, subEncounterData.choiceText1, deltaGain, deltaLose, out deltaChunk))
			{
				return false;
			}
			chunks.Add(deltaChunk);
			chunks.Add(this.config.CreateChunkSickCrewMember(ctx.encounter));
			return true;
		}


		/// <summary>
		/// Reads the top-level encounter data, never a sub-encounter entry, and creates the
		/// narrative with waitUntilFinished set to true.
		/// </summary>
		private bool CreateChunkNarrativeEntry(EncounterBuildContext ctx, out EncounterChunk chunk)
		{
			if (string.IsNullOrEmpty(ctx.encounterData.narrativeEntry))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateChunkNarrativeEntry] missing field 'narrativeEntry'", new object[0]);
				chunk = null;
				return false;
			}
			chunk = this.config.CreateChunkNarrative(ctx.encounter, ctx.encounterData.narrativeEntry, true);
			return true;
		}


		/// <summary>
		/// Returns a sequential pair, a delay chunk and then the given chunk, so the wrapped chunk
		/// starts only after the delay.
		/// </summary>
		private EncounterChunk CreateChunkDelay(EncounterBuildContext ctx, float delay, EncounterChunk delayedChunk)
		{
			return new EncounterChunkSequential(ctx.encounter, new EncounterChunk[]
			{
				new EncounterChunkDelay(ctx.encounter, delay),
				delayedChunk
			});
		}


		/// <summary>
		/// Builds a player choice screen with up to three buttons; each empty button text is
		/// skipped, and any button that fails aborts the whole chunk. The prompt uses
		/// subEncounterData's id but the faction of ctx.encounterData; every caller here passes the
		/// same entry for both.
		/// </summary>
		private bool CreateChunkChoice(EncounterBuildContext ctx, EncounterDataEntry subEncounterData, out EncounterChunk chunk)
		{
			if (string.IsNullOrEmpty(subEncounterData.choiceText))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateChunkChoice] missing field 'choiceText'", new object[0]);
				chunk = null;
				return false;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.AppendLine(EncounterUtils.FormatString(ctx.encounter.rng, subEncounterData.id, ctx.encounterData.encounterFaction, ctx.shipType, subEncounterData.choiceText));
			// Missing deltas are replaced by new empty ones so the choice chunk always receives
			// non-null gain and loss.
			GameStateDelta gain = (ctx.deltaGain == null) ? new GameStateDelta() : ctx.deltaGain;
			GameStateDelta loss = (ctx.deltaLose == null) ? new GameStateDelta() : ctx.deltaLose;
			List<EncounterChoice> choices = new List<EncounterChoice>();
			if (!string.IsNullOrEmpty(subEncounterData.choiceText1))
			{
				EncounterChoice choice1;
				if (!this.CreateChoice(ctx, subEncounterData.choiceSubEncounter1, subEncounterData.choiceLocation1, subEncounterData.choiceIcon1, subEncounterData.choiceText1, out choice1))
				{
					chunk = null;
					return false;
				}
				choices.Add(choice1);
			}
			if (!string.IsNullOrEmpty(subEncounterData.choiceText2))
			{
				EncounterChoice choice2;
				if (!this.CreateChoice(ctx, subEncounterData.choiceSubEncounter2, subEncounterData.choiceLocation2, subEncounterData.choiceIcon2, subEncounterData.choiceText2, out choice2))
				{
					chunk = null;
					return false;
				}
				choices.Add(choice2);
			}
			if (!string.IsNullOrEmpty(subEncounterData.choiceText3))
			{
				EncounterChoice choice3;
				if (!this.CreateChoice(ctx, subEncounterData.choiceSubEncounter3, subEncounterData.choiceLocation3, subEncounterData.choiceIcon3, subEncounterData.choiceText3, out choice3))
				{
					chunk = null;
					return false;
				}
				choices.Add(choice3);
			}
			chunk = this.config.CreateChunkPlayerChoice(ctx.encounter, subEncounterData.title, stringBuilder.ToString(), choices.ToArray(), gain, loss);
			return true;
		}


		/// <summary>
		/// Builds a one-button result screen: narrative and choice run as one parallel chunk, and
		/// only after that finishes does a delta change chunk apply lootGain - lootLose.
		/// </summary>
		private bool CreateChunkDeltaChangeVisualized(EncounterBuildContext ctx, string narrativeId, string title, string text, string button, GameStateDelta lootGain, GameStateDelta lootLose, out EncounterChunk chunk)
		{
			
			EncounterChoice[] choices = new EncounterChoice[1];
			// Id 0 means the button carries no sub-encounter, so this nested choice never
			// recurses.
			if (!this.CreateChoice(ctx, 0, EncounterGUI.ButtonLocation.Bottom, EncounterGUI.ButtonIcon.Loot, button, out choices[0]))
			{
				chunk = null;
				return false;
			}
			EncounterChunk[] parallelChunks = new EncounterChunk[2];
			parallelChunks[0] = this.config.CreateChunkNarrative(ctx.encounter, narrativeId, false);
			// The body text is localized directly with GetString, not formatted through
			// FormatString as in CreateChunkChoice.
			parallelChunks[1] = this.config.CreateChunkPlayerChoice(ctx.encounter, title, Locale.Instance.GetString(text), choices, lootGain, lootLose);
			chunk = new EncounterChunkSequential(ctx.encounter, new EncounterChunk[]
			{
				new EncounterChunkParallel(ctx.encounter, parallelChunks),
				this.config.CreateChunkDeltaChange(ctx.encounter, lootGain - lootLose)
			});

			return true;
		}


		/// <summary>
		/// Builds one button; a non-zero id is expanded into its own chunk list, while id 0 leaves
		/// the choice's chunks null.
		/// </summary>
		private bool CreateChoice(EncounterBuildContext ctx, int subEncounterId, EncounterGUI.ButtonLocation buttonLocation, EncounterGUI.ButtonIcon buttonIcon, string choiceText, out EncounterChoice choice)
		{
			if (string.IsNullOrEmpty(choiceText))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateChoice] missing choice text", new object[0]);
				choice = null;
				return false;
			}
			List<EncounterChunk> subEncounterChunks = null;
			if (subEncounterId != 0)
			{
				// Linear search; with duplicate ids the first entry in the array wins.
				EncounterDataEntry encounterDataEntry = this.encounters.FirstOrDefault(delegate (EncounterDataEntry e)
				{
					return e.id == subEncounterId;
				});
				if (encounterDataEntry == null)
				{
					Debug.LogErrorFormat("[EncounterFactory::CreateChoice] missing/invalid encounter id '{0}'", new object[]
					{
						subEncounterId
					});
					choice = null;
					return false;
				}
				// A fresh list per choice keeps each button's sub-encounter chunks separate even
				// when two buttons reference the same id.
				subEncounterChunks = new List<EncounterChunk>();
				if (!this.CreateSubEncounter(ctx, encounterDataEntry, subEncounterChunks))
				{
					Debug.LogErrorFormat("[EncounterFactory::CreateChoice] couldnt create sub encounter for id '{0}'", new object[]
					{
						subEncounterId
					});
					choice = null;
					return false;
				}
			}
			// The text is localized here, at build time.
			choice = new EncounterChoice
			{
				buttonLocation = buttonLocation,
				buttonIcon = buttonIcon,
				text = Locale.Instance.GetString(choiceText),
				chunks = subEncounterChunks
			};
			return true;
		}


		/// <summary>
		/// Unlike CreateChoice there is no id 0 shortcut: every id is looked up, and the lookup
		/// happens before the text check.
		/// </summary>
		private bool CreateChoiceRisk(EncounterBuildContext ctx, int subEncounterId, EncounterGUI.ButtonLocation buttonLocation, EncounterGUI.ButtonIcon buttonIcon, string choiceText, float pRisk, out EncounterChoice choice)
		{
			
			EncounterDataEntry encounterDataEntry = this.encounters.FirstOrDefault(delegate (EncounterDataEntry e)
			{
				return e.id == subEncounterId;
			});
			if (encounterDataEntry == null)
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateChoiceRisk] missing/invalid encounter id '{0}'", new object[]
				{
					subEncounterId
				});
				choice = null;
				return false;
			}
			if (string.IsNullOrEmpty(choiceText))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateChoiceRisk] missing choice text", new object[0]);
				choice = null;
				return false;
			}
			List<EncounterChunk> subEncounterChunks = new List<EncounterChunk>();
			if (!this.CreateSubEncounter(ctx, encounterDataEntry, subEncounterChunks))
			{
				Debug.LogErrorFormat("[EncounterFactory::CreateChoiceRisk] couldnt create sub encounter for id '{0}'", new object[]
				{
					subEncounterId
				});
				choice = null;
				return false;
			}
			// The localized text is formatted with pRisk as its single argument, so the button can
			// show the chance that the build-time roll used.
			choice = new EncounterChoice
			{
				buttonLocation = buttonLocation,
				buttonIcon = buttonIcon,
				text = Locale.Instance.Format(choiceText, new object[]
				{
					pRisk
				}),
				chunks = subEncounterChunks
			};
			return true;
		}




	}
}
