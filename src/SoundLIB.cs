/*
 * Wraps one XACT audio engine with its wave bank and sound bank, loaded from the three file paths
 * given to the constructor. Short effects go into a fixed pool of twenty cues. A single background
 * cue is tracked separately so it can be paused, resumed or reset. GetCue hands out a fresh cue
 * that the pool does not track.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace TheCollector
{
    public class SoundLIB
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        Cue _BackgroundMusic;
        /// <summary>
        /// Up to twenty effects can play at once; each slot is either null or holds the cue last
        /// started in it.
        /// </summary>
        Cue[] SoundCue = new Cue[20];

        public SoundLIB(string AudioFile, string WaveBankFile, string SoundBankFile)
        {
            // Create global audio objects
            audioEngine = new AudioEngine(AudioFile);
            waveBank = new WaveBank(audioEngine, WaveBankFile);
            soundBank = new SoundBank(audioEngine, SoundBankFile);
        }
        // play sound
        public void PlaySound(string CueName)
        {
            // find and empty Cue to play sound in.
            // sound cannot play more then the number in the cue.
            for (int i = 0; i < SoundCue.Length; i++)
            {
                // Takes the first slot that is empty or whose cue has stopped, disposing the
                // stopped cue first; if all twenty are still playing, the request is dropped and
                // no sound plays.
                if (SoundCue[i] == null)
                {
                    SoundCue[i] = soundBank.GetCue(CueName);
                    SoundCue[i].Play();
                    return;
                }
                else if (SoundCue[i].IsStopped)
                {
                    SoundCue[i].Dispose();
                    SoundCue[i] = null;
                    SoundCue[i] = soundBank.GetCue(CueName);
                    SoundCue[i].Play();
                    return;
                }
            }
        }
        public void PlayMusic(string SoundName)
        {
            // A second call while music exists does not switch tracks: SoundName is ignored and a
            // paused cue is only resumed, so ResetMusic must run first to change the music.
            if (_BackgroundMusic == null)
            {
                _BackgroundMusic = soundBank.GetCue(SoundName);
                _BackgroundMusic.Play();
                return;
            }
            else if (_BackgroundMusic.IsPaused)
            {
                _BackgroundMusic.Resume();
            }
        }
        public void PauseMusic()
        {
            if (_BackgroundMusic != null)
                _BackgroundMusic.Pause();
        }
        public void ResumeMusic()
        {
            if (_BackgroundMusic != null && _BackgroundMusic.IsPaused)
                _BackgroundMusic.Resume();
        }
        public void ResetMusic()
        {
            if (_BackgroundMusic != null)
            {
                if (_BackgroundMusic.IsPlaying)
                    _BackgroundMusic.Stop(AudioStopOptions.Immediate);
                _BackgroundMusic.Dispose();
                _BackgroundMusic = null;
            }
        }
        public bool MusicIsPlaying()
        {
            return _BackgroundMusic != null && _BackgroundMusic.IsPlaying;
        }
        public bool MusicIsPaused()
        {
            return _BackgroundMusic != null && _BackgroundMusic.IsPaused;
        }
        public Cue GetCue(String SoundName)
        {
            return soundBank.GetCue(SoundName);
        }
    }
}
