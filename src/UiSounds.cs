/*
 * Plays fire-and-forget 3D UI sounds through MasterAudio at this object's position. The click,
 * exit and buy handlers share one sound, and the voodoo recharge and ship repair handlers play
 * nothing.
 */
using DarkTonic.MasterAudio;
using EvbeDex;

public sealed class UiSounds : SingleInstanceBehavior<UiSounds>
{
	public void OnVoodooSpellRecharge()
	{

	}

	public void OnShipRepair()
	{

	}

	public void OnButtonHover()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("UiSoundHoover", transform);
	}

	public void OnButtonClick()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("click_button", transform);
	}

	public void OnExitButtonClicked()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("click_button", transform);
	}

	public void OnBuyButtonClicked()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("click_button", transform);
	}
	
	public void BoxAppear()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("BoxAppears", transform);
	}
}
