using System;
using ElsarixFramework;

/// <summary>
/// Plays the current character's voice for the game's "CharacterVoice_" events, from the
/// character sound table.
/// </summary>
public class CharacterVoiceMgr : IListener
{
	/// <summary>
	/// Each name is the sound table's action of the same name.
	/// </summary>
	public enum CharacterVoiceType
	{
		GainItem,
	}

	private const string EVENT_PREFIX = "CharacterVoice_";

	public void Init()
	{
		MonoSingleton<ListenerManager>.instance.AddListener(this);
	}

	bool IListener.HandleEvent(string eventName, object data)
	{
		CharacterSoundTableMgr.ActionType action;
		if (eventName.StartsWith(EVENT_PREFIX) && Enum.TryParse(eventName.Substring(EVENT_PREFIX.Length), out action))
		{
			string soundName = MonoSingleton<CharacterSoundTableMgr>.instance.GetSoundName(MonoSingleton<PlayerData>.instance.GetCurCharacterID(), action);
			if (!string.IsNullOrEmpty(soundName))
				SoundMgr.PlaySound2D(ESOUND_TYPE.UI, soundName);
		}
		return true;
	}
}
