/*
 * Looks up a tool by thing name in ArmsData and caches three clip groups for it: the InAction,
 * Action and DoneOutAction states. Each play method picks a random clip from its group and sends
 * it to the AudioPlayer. UpdateAudioData must run before the play methods; until a matching arm is
 * found the groups are null and nothing plays. The methods are protected, so a derived class
 * drives this sequence.
 */
using System.Linq;
using Survival.Models;
using Other;
using UnityEngine;

namespace Survival.Activities
{
    public class AudioActivity
    {
        private readonly ArmsData _armsData;
        private readonly AudioPlayer _audioPlayer;
        private ToolsAudio _toolsInAudio;
        private ToolsAudio _toolsActionAudio;
        private ToolsAudio _toolsOutAudio;
        private string _thingName;
        private AudioClip _clipInAudioClip;
        private AudioClip _clipActionAudioClip;
        private AudioClip _clipOutAudioClip;
        public AudioActivity
            (ArmsData armsData, AudioPlayer audioPlayer)
        {
            _armsData = armsData;
            _audioPlayer = audioPlayer;
        }
        protected void UpdateAudioData(string thingName)
        {
            // The lookup runs only when the name changes. Calling this repeatedly with the same
            // name keeps the cached groups, even if ArmsData has changed since.
            if (_thingName != thingName)
            {
                _thingName = thingName;
                var armsInfo = 
                    _armsData.List.Where(
                        arm => arm.Name == _thingName);
                // Only the first arm with a matching Name is used. If there is no match, all three
                // groups are cleared, but the last picked clips are kept.
                if (armsInfo.Count() > 0)
                {
                    var arm = armsInfo.First();
                    var dataInClips =
                        arm.Clips.Where(clips =>
                            clips.AudioState == ToolsAudioState.InAction);
                    // Takes the first clip group tagged with this state. Later groups with the
                    // same state are ignored.
                    if (dataInClips.Count() > 0)  {
                        _toolsInAudio = dataInClips.FirstOrDefault();
                    }
                    else                          {
                        _toolsInAudio = null;
                    }
                    var dataActionClips =
                        arm.Clips.Where(clips =>
                            clips.AudioState == ToolsAudioState.Action);
                    if (dataActionClips.Count() > 0) {
                        _toolsActionAudio = dataActionClips.FirstOrDefault();
                    }
                    else                             {
                        _toolsActionAudio = null;
                    }
                    var dataOutClips =
                        arm.Clips.Where(clips =>
                            clips.AudioState == ToolsAudioState.DoneOutAction);
                    if (dataOutClips.Count() > 0) {
                        _toolsOutAudio = dataOutClips.FirstOrDefault();
                    }
                    else                          {
                        _toolsOutAudio = null;
                    }
                }
                else                  {
                    // After this, every play method does nothing until a name with a matching arm
                    // is passed.
                    CleanAudio();
                }
            }
        }
        private void CleanAudio()
        {
            _toolsInAudio = null;
            _toolsActionAudio = null;
            _toolsOutAudio = null;
        }
        protected void PlayRandomInAudio()
        {
            // The method skips starting a new clip while the player reports this group's last clip
            // as playing. The check compares by clip name, so a different clip with the same name
            // also blocks it.
            if (_clipInAudioClip != null && 
                _audioPlayer.ClipName == _clipInAudioClip.name && 
                _audioPlayer.IsPlay) 
            { return; }

            if (_toolsInAudio != null)
            {
                // The integer overload of Random.Range excludes its upper bound, so with 3 clips
                // the index is 0, 1 or 2. The group needs at least one clip.
                _clipInAudioClip = 
                    _toolsInAudio.Clips[
                        UnityEngine.Random.Range(0, 
                            _toolsInAudio.Clips.Length)];
                _audioPlayer.Play(_clipInAudioClip);
            }
        }
        protected void PlayRandomActionAudio()
        {
            // The same name-and-playing guard as for the InAction group, applied to the Action
            // clip.
            if (_clipActionAudioClip != null &&
                _audioPlayer.ClipName == _clipActionAudioClip.name &&
                _audioPlayer.IsPlay) 
            { return; }

            if (_toolsActionAudio != null) 
            {
                _clipActionAudioClip =
                    _toolsActionAudio.Clips[
                        UnityEngine.Random.Range(0, 
                            _toolsActionAudio.Clips.Length)];
                _audioPlayer.Play(_clipActionAudioClip);
            }
        }
        protected void PlayRandomOutAudio()
        {
            // The same guard again, applied to the DoneOutAction clip.
            if (_clipOutAudioClip != null &&
                _audioPlayer.ClipName == _clipOutAudioClip.name &&
                _audioPlayer.IsPlay) 
            { return;}

            if (_toolsOutAudio != null)
            {
                _clipOutAudioClip =
                    _toolsOutAudio.Clips[
                        UnityEngine.Random.Range(0, 
                            _toolsOutAudio.Clips.Length)];
                _audioPlayer.Play(_clipOutAudioClip);
            }
        }
    }
}
