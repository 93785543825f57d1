/*
 * Checks the music path. The music volume stored in PlayerPrefs is read into the sound model at
 * start, and a mixer view on a GameObject with two audio sources registers as the music source. A
 * long sound then plays on the first source and fades in to 0.3 times the stored volume. Volume
 * events then rescale it and write both volumes back to PlayerPrefs.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.View;
using CyneTor.Service;
using DeviceParams;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    /// <summary>The presentation services of the started game.</summary>
    public class PresentationTests : ServiceTest
    {
        [Fact]
        public void MusicIsMixedInAtTheStoredVolumeAndFollowsTheVolumeSetting()
        {
            PlayerPrefs.SetFloat("TCSF_MusicVolume", 0.5f);
            StartGame();
            Assert.Equal(0.5f, Model<SfxModel>().musicVolume);
            var go = new GameObject("Music");
            // The GameObject stays inactive while its children and the view are added, so soundKey
            // is set before the view starts. Three frames then let it register.
            go.SetActive(false);
            new GameObject("Source1", typeof(AudioSource)).transform.SetParent(go.transform);
            new GameObject("Source2", typeof(AudioSource)).transform.SetParent(go.transform);
            go.AddComponent<MixerAudioSourceView>().soundKey = (uint)AudioSourceKeyEnum.MUSIC;
            go.SetActive(true);
            EngineLoop.RunFrames(3);
            MusicService music = Service<MusicService>();
            Assert.True(music.IsAudioSourceRegistred(AudioSourceKeyEnum.MUSIC));

            var clip = new AudioClip();
            music.PlayLongSound(clip);
            AudioSource source = go.GetComponentsInChildren<AudioSource>()[0];
            Assert.Same(clip, source.clip);
            EngineLoop.RunFrames(150);
            // After 150 frames, 2.5 s, the source sits at 0.3 × 0.5 = 0.15, compared to 3
            // decimals.
            Assert.Equal(0.3f * 0.5f, source.volume, 3);

            Dispatch(new UpdateAudioVolumeEvent(UpdateAudioVolumeEvent.UPDATE_MUSIC, 1f));
            Dispatch(new UpdateAudioVolumeEvent(UpdateAudioVolumeEvent.UPDATE_SFX, 0.25f));
            // Music at 1 brings the source to 0.3. The SFX event leaves it alone and changes only
            // sfxVolume.
            Assert.Equal(0.3f, source.volume, 3);
            Assert.Equal((1f, 0.25f), (PlayerPrefs.GetFloat("TCSF_MusicVolume"), PlayerPrefs.GetFloat("TCSF_SfxVolume")));
            Assert.Equal(0.25f, Model<SfxModel>().sfxVolume);
            // Both keys are removed so that later tests start without these stored volumes.
            PlayerPrefs.DeleteKey("TCSF_MusicVolume");
            PlayerPrefs.DeleteKey("TCSF_SfxVolume");
        }
    }
}
