using System.Collections.Generic;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// The music and the sounds, by name, with the player's two mute options kept on the device.
	/// The clips are blank placeholders: what plays is kept, and nothing is heard.
	/// </summary>
	public class SoundMgr : MonoSingleton<SoundMgr>
	{
		private const string BGMMuteKey = "BGM_Mute";
		private const string SoundMuteKey = "Sound_Mute";

		private AudioClip m_BGM = null;
		private Dictionary<ESOUND_TYPE, List<AudioClip>> m_dicPlaying = new Dictionary<ESOUND_TYPE, List<AudioClip>>();

		#region Options
		public static bool IsBGM_Muted()
		{
			return PlayerPrefs.GetInt(BGMMuteKey, 0) == 1;
		}

		public static bool IsSoundMuted()
		{
			return PlayerPrefs.GetInt(SoundMuteKey, 0) == 1;
		}

		public bool isSoundMuted()
		{
			return IsSoundMuted();
		}

		public static void SetBGM_Mute(bool mute)
		{
			PlayerPrefs.SetInt(BGMMuteKey, mute ? 1 : 0);
		}

		public static void SetSoundMute(bool mute)
		{
			PlayerPrefs.SetInt(SoundMuteKey, mute ? 1 : 0);
			if (mute)
				instance.m_dicPlaying.Clear();
		}
		#endregion

		/// <summary>
		/// The music goes on while it is muted, unheard, so unmuting brings it back.
		/// </summary>
		public static void PlayBGM(string name)
		{
			instance.m_BGM = Resources.Load<AudioClip>("Sound/" + name);
		}

		public static void PlaySound2D(ESOUND_TYPE type, string name)
		{
			if (IsSoundMuted())
				return;
			List<AudioClip> playing;
			if (!instance.m_dicPlaying.TryGetValue(type, out playing))
				instance.m_dicPlaying[type] = playing = new List<AudioClip>();
			playing.Add(Resources.Load<AudioClip>("Sound/" + name));
		}

		public static void StopSoundsByName(ESOUND_TYPE type, string name)
		{
			List<AudioClip> playing;
			if (instance.m_dicPlaying.TryGetValue(type, out playing))
				playing.RemoveAll(clip => clip.name == name);
		}
	}
}
