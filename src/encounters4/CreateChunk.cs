/*
 * Declares factory signatures that each build an EncounterChunk for an Encounter; some take other
 * chunks as branches, letting chunk trees nest.
 */
using UnityEngine;
using System.Collections.Generic;
using shipview;

namespace encounters4
{
	//factory methods
	public delegate EncounterChunk CreateChunkPlayerChoice ( Encounter e, string title, string description, EncounterChoice[] choices, GameStateDelta lootGain, GameStateDelta lootLose );
	/// <summary>
	/// Each outcome maps to an array of chunks, so one result can lead to several.
	/// </summary>
	public delegate EncounterChunk CreateChunkSwordFight ( Encounter e, Dictionary< SwordFightOutcome, EncounterChunk[] > outcomes );
	public delegate EncounterChunk CreateChunkSickCrewMember ( Encounter e );
	public delegate EncounterChunk CreateChunkGotoPort ( Encounter e, GameParameters.LootTable.LootTableEntry lootTable );
	public delegate EncounterChunk CreateChunkNarrative ( Encounter e, string narrativeId, bool waitUntilFinished );
	/// <summary>
	/// Only a win branch is passed, unlike the outcome dictionaries taken by the sword fight and AI
	/// choice factories.
	/// </summary>
	public delegate EncounterChunk CreateChunkBattle ( Encounter e, EncounterChunk battleWinChunk );
	public delegate EncounterChunk CreateChunkAiChoice ( Encounter e, Dictionary< EncounterOutcome, EncounterChunk[] > choiceChunks, float playerKarma, bool aiCanTrade );
	public delegate EncounterChunk CreateChunkDeltaChange ( Encounter e, GameStateDelta deltaChange );
	}
