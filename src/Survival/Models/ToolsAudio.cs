/*
 * Serializable group of audio clips tied to one ToolsAudioState value.
 */
using UnityEngine;
using System;

namespace Survival.Models
{
    [Serializable]
    public class ToolsAudio
    {
        public ToolsAudioState AudioState;
        public AudioClip[] Clips;
    }
}
