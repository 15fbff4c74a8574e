/*
 * Holds scene paths and the entry points for switching between them, reporting each load to
 * EvbeDex.Tracking as "rg_load_level". Immediate loads call SceneManager directly. The other loads
 * disable controller interactions, fade to the loading screen through CommonSceneSetup and load
 * once the fade is done. Some loaders first store state the next scene can read, such as the ship
 * view mode or the port loot table.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TetraScenes
{
	public const string Onboarding         = "RG/Scenes/Onboarding/Onboarding";
	public const string ShipSelection      = "RG/Scenes/ShipSelect/ShipSelect";
	public const string ShipView           = "RG/Scenes/RoomsLightmapped/RoomsLightmapped";
	public const string CaptainsCabin      = "RG/Scenes/CaptainsCabin/CaptainsCabin";
	public const string Port               = "RG/Scenes/Shop/Shop";
	public const string SwordFight         = "RG/Scenes/SwordFight/SwordFight";
	public const string Sandbank           = "RG/ScenesStaging/Sandbank/Sandbank";
	public const string MapEditor          = "RG/Shared/TetraMap/EditorInGame/TetraMapEditor";

	public static bool IsChangingScene
	{
		get
		{
			// Also true during fade-ins that no scene load started.
			return EvbeDex.SingletonBehavior<GlobalFading>.Instance.IsFading;
		}
	}
	
	public static void LoadOnboardingImmediately()
	{
		LoadSceneImmediately(Onboarding);
	}
	
	public static void LoadShipSelectionImmediately()
	{
		LoadSceneImmediately(ShipSelection);
	}

	public static void LoadShipViewBattleMode()
	{
		ShipViewMode.ChangeMode(ShipViewMode.Mode.Battle);
		LoadScene(ShipView);
	}

	public static void LoadShipViewManagementMode()
	{
		ShipViewMode.ChangeMode(ShipViewMode.Mode.Management);
		LoadScene(ShipView);
	}

	public static void LoadCaptainsCabin()
	{
		LoadScene(CaptainsCabin);
	}

	public static void LoadShipSelection()
	{
		LoadScene(ShipSelection);
	}
	
	public static void LoadPort(GameParameters.LootTable.LootTableEntry lootTable)
	{
		// Stored on the session before loading so the port scene can read it.
		GameData.session.portLootTable = lootTable;
		LoadScene(Port);
	}

	public static void LoadSandbank()
	{
		LoadScene(Sandbank);
	}

	public static void LoadSwordFight()
	{
		LoadScene(SwordFight);
	}

	public static void LoadOnboarding()
	{
		LoadScene(Onboarding);
	}

	/// <summary>
	/// Skips the fade and the loading screen and leaves the interaction flag untouched.
	/// </summary>
	private static void LoadSceneImmediately(string sceneName)
	{
		EvbeDex.Tracking.Track( "rg_load_level" )
				 .AddParameter( "scene", sceneName )
				 .Submit();

		SceneManager.LoadScene(sceneName);
	}

	private static void LoadScene(string sceneName)
	{
		EvbeDex.Tracking.Track( "rg_load_level" )
				 .AddParameter( "scene", sceneName )
				 .Submit();
		
		// Stays disabled until the next scene's CommonSceneSetup.Start finishes its fade-in.
		TButt.TBDaydreamController.disableInteractions = true;
		EvbeDex.SingleInstanceBehavior<CommonSceneSetup>.Instance.FadeToLoadingScreen(() =>
		{
			SceneManager.LoadScene(sceneName);
		});
	}
}
