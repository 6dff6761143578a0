// Stand-in for Dark Tonic's MasterAudio: nothing is played. MasterAudio (on the scene's MasterAudio
// object, whose children are its sound groups) keeps the master and playlist volumes and mutes;
// a variation made from a clip is a child of its group with an AudioSource holding the clip.
// PlaylistController keeps the name of the playlist it is on; SoundGroupVariation keeps what it
// was last asked to play and follows its ObjectToFollow.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		public static MasterAudio Instance;
		float masterVolume = 1f, playlistVolume = 1f;
		bool mixerMuted, playlistsMuted;

		void Awake () { Instance = this; }

		public static float MasterVolumeLevel { get { return Instance.masterVolume; } set { Instance.masterVolume = value; } }
		public static float PlaylistMasterVolume { get { return Instance.playlistVolume; } set { Instance.playlistVolume = value; } }
		public static bool MixerMuted { get { return Instance.mixerMuted; } set { Instance.mixerMuted = value; } }
		public static bool PlaylistsMuted { get { return Instance.playlistsMuted; } set { Instance.playlistsMuted = value; } }

		public static void PlaySound3DAtVector3 (string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) {}
		public static void PlaySound3DAtVector3AndForget (string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) {}
		public static void PlaySoundAndForget (string sType, float volumePercentage, float? pitch, float delaySoundTime, string variationName) {}

		public static void ChangePlaylistByName (string playlistName, bool playFirstClip)
		{
			PlaylistController.Instances[0].CurrentPlaylist = playlistName;
		}

		public static Transform GrabGroup (string sType, bool logIfMissing)
		{
			Transform group = Instance.transform.Find(sType);
			if (group == null && logIfMissing) Debug.LogError("Could not grab Sound Group '" + sType + "' because it does not exist in this scene.");
			return group;
		}

		public static void CreateGroupVariationFromClip (string sType, AudioClip clip, string variationName)
		{
			Transform group = GrabGroup(sType, true);
			if (group == null) return;
			GameObject variation = new GameObject(variationName, typeof(AudioSource), typeof(SoundGroupVariation));
			variation.transform.parent = group;
			((AudioSource)variation.GetComponent(typeof(AudioSource))).clip = clip;
		}
	}

	public class PlaylistController : MonoBehaviour
	{
		// The name of the playlist it is on; null before any.
		public string CurrentPlaylist;

		public string PlaylistName { get { return CurrentPlaylist; } }

		public static List<PlaylistController> Instances
		{
			get { return new List<PlaylistController>(Array.ConvertAll(FindObjectsOfType(typeof(PlaylistController)), o => (PlaylistController)o)); }
		}
	}

	public class SoundGroupVariation : MonoBehaviour
	{
		public class PlaySoundParams
		{
			public string soundType;
			public float volumePercentage, groupCalcVolume;
			public float? pitch;
			public Transform sourceTrans;
			public bool attachToSource;

			public PlaySoundParams (string soundType, float volumePercentage, float groupCalcVolume, float? pitch, Transform sourceTrans, bool attachToSource)
			{
				this.soundType = soundType;
				this.volumePercentage = volumePercentage;
				this.groupCalcVolume = groupCalcVolume;
				this.pitch = pitch;
				this.sourceTrans = sourceTrans;
				this.attachToSource = attachToSource;
			}
		}

		public Transform ObjectToFollow;
		[NonSerialized] public PlaySoundParams playSndParams;

		public void Play (float? pitch, float maxVolume, PlaySoundParams playParams) { playSndParams = playParams; }

		void Update ()
		{
			if (ObjectToFollow != null) transform.position = ObjectToFollow.position;
		}
	}
}
