/*
 * Maps game events to MasterAudio sounds through one shared singleton instance. Most handlers play
 * fire-and-forget 3D sounds at the transform they are given. Game start, game end and life loss
 * play at the manager's own transform instead. The rolling-barrel sound follows its barrel until
 * an explosion fades it out. Several handlers only call Log and play nothing.
 */
using DarkTonic.MasterAudio;
using UnityEngine;


namespace swordFight
{
	public class SwordFightSoundManager : EvbeDex.SingleInstanceBehavior<SwordFightSoundManager> {

		public void OnSwooshSword(Transform t) {
			Log("OnSwooshSword");
		}
		
		public void OnThrowBottle(Transform t) {
			Log("OnThrowBottle");
			MasterAudio.PlaySound3DAtTransformAndForget("SwordSwish", t);
		}

		public void OnRunnerHitBySword(Transform t) {
			Log("OnRunnerHitBySword");
			MasterAudio.PlaySound3DAtTransformAndForget("SingleSwordHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("BodyHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("GruntMale", t);
		}

		public void OnBarrelHitBySword(Transform t)
		{
			Log("OnBarrelHitBySword");
			MasterAudio.PlaySound3DAtTransformAndForget("SingleSwordHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("BarrelExplode", t);
			MasterAudio.PlaySound3DAtTransformAndForget("WoodBreak", t);
		}
		
		public void OnBottleHitBySword(Transform t) {
			Log("OnBottleHitBySword");
			MasterAudio.PlaySound3DAtTransformAndForget("SingleSwordHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("HitFlask", t);
		}

		public void OnRunnerHitByBottle(Transform t) {
			Log("OnRunnerHitByBottle");
			MasterAudio.PlaySound3DAtTransformAndForget("BodyHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("HitFlask", t);
			MasterAudio.PlaySound3DAtTransformAndForget("GruntMale", t);
		}

		public void OnThrowerHitByBottle(Transform t) {
			Log("OnThrowerHitByBottle");
			MasterAudio.PlaySound3DAtTransformAndForget("BodyHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("HitFlask", t);
			MasterAudio.PlaySound3DAtTransformAndForget("GruntMale", t);
		}
		
		public void OnBarrelHitByBottle(Transform t) {
			Log("OnBarrelHitByBottle");
			MasterAudio.PlaySound3DAtTransformAndForget("BarrelExplode", t);
			MasterAudio.PlaySound3DAtTransformAndForget("HitFlask", t);
		}
		
		
		public void OnBottleHitByBottle(Transform t) {
			Log("OnBottleHitByBottle");
			MasterAudio.PlaySound3DAtTransformAndForget("HitFlask", t);
		}
		
		public void OnRunnerHitByRagdoll(Transform t) {
			Log("OnRunnerHitByRagdoll");
			MasterAudio.PlaySound3DAtTransformAndForget("BodyHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("GruntMale", t);
		}
		
		public void OnThrowerHitByRagdoll(Transform t) {	
			Log("OnThrowerHitByRagdoll");
			MasterAudio.PlaySound3DAtTransformAndForget("BodyHit", t);
			MasterAudio.PlaySound3DAtTransformAndForget("GruntMale", t);
		}
		
		public void OnBarrelExplode(Transform t) {
			Log("OnBarrelExplode");
			MasterAudio.PlaySound3DAtTransformAndForget("BarrelExplode", t);
			// Fades every playing BarrelRolling sound over one second, not only the one from this
			// barrel.
			MasterAudio.FadeOutAllOfSound("BarrelRolling", 1f);
		}
		
		public void OnBarrelWaitingToExplode(Transform t) {
			Log("OnBarrelWaitingToExplode");
		}
		
		public void OnStackedBarrelsExplode(Transform t) {
			Log("OnStackedBarrelsExplode");
			MasterAudio.PlaySound3DAtTransformAndForget("BreakBarrel", t);
			MasterAudio.PlaySound3DAtTransform("GasExplosion", t);
		}

		public void OnRunnerExplodedNormal(Transform t) {
			Log("OnRunnerExplodeNormal");
			MasterAudio.PlaySound3DAtTransformAndForget("ScreamFlyAway", t);
		}
		
		public void OnThrowerExplodeNormal(Transform t) {
			Log("OnThrowerExplodeNormal");
			MasterAudio.PlaySound3DAtTransformAndForget("ScreamFlyAway", t);
		}
		
		public void OnRunnerExplodedStackedStart(Transform t) {
			Log("OnRunnerExplodeStackedStart");
			MasterAudio.PlaySound3DAtTransformAndForget("ScreamFlyAway", t);
		}
		
		public void OnRunnerExplodedStackedEnd(Transform t) {
			Log("OnRunnerExplodeStackedEnd");
		}

		
		public void OnGameStarted()  {
			Log("OnGameStarted");
			MasterAudio.PlaySound3DAtTransformAndForget("SwordDraw", transform);
			// Starts the SwordFight playlist, which the two game-ended handlers stop before
			// playing their endings.
			MasterAudio.StartPlaylist("SwordFight");
		}

		/// <summary>
		/// Called from SwordFightScoring.LoseLife while lives is still zero or more.
		/// </summary>
		public void onLifeLost() {
			Log("OnLifeLost");
			MasterAudio.PlaySound3DAtTransform("Cymbal", transform);
		}
		
		/// <summary>
		/// Reached through the level hook array in SwordFightScoring.AddScore, one call per level
		/// gained.
		/// </summary>
		public void OnLevelReached1() {
			Log("OnLevelReached 1");
		}
		
		public void OnLevelReached2()  {
			Log("OnLevelReached 2");
		}
		
		public void OnLevelReached3() {
			Log("OnLevelReached 3");
		}
		
		public void OnGameEndedFail() {
			Log("OnGameEnded - You failed");
			MasterAudio.StopAllPlaylists();
			MasterAudio.PlaySound3DAtTransform("LosingTail", transform);
		}

		public void OnGameEndedSuccess() {
			Log("OnGameEnded - Success!");
			MasterAudio.StopAllPlaylists();
			MasterAudio.PlaySound3DAtTransform("WinningTailD", transform);
		}
		
		public void OnRunnerSpawned(Transform t) {
			Log("OnRunnerSpawned");
		}
		
		public void OnThrowerSpawned(Transform t) {
			Log("OnThrowerSpawned");
		}
		
		public void OnRollingBarrelSpawned(Transform t) {
			Log("OnRollingBarrelSpawned");
			// Follows the transform, so the sound moves with the rolling barrel.
			MasterAudio.PlaySound3DFollowTransform("BarrelRolling", t);
		}
		
		public void OnStartThrowingBottle(Transform t) {
			Log("OnStartThrowingBottle");
			MasterAudio.PlaySound3DAtTransformAndForget("SwordSwish", t);
		}
		
		public void OnStartThrowingBarrel(Transform t) {
			Log("OnStartThrowingBarrel");
			MasterAudio.PlaySound3DAtTransformAndForget("SwordSwish", t);
			MasterAudio.PlaySound3DAtTransformAndForget("BarrelFly", t);
		}
		
		/// <summary>
		/// Has an empty body, so every message passed in is discarded.
		/// </summary>
		private void Log(string s)
		{
		}
		
	}
}
