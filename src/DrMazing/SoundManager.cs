/*
 * Wraps XNA audio. Short effects are loaded once into a name-keyed table and fired on demand,
 * while one background song at a time plays on repeat through MediaPlayer. It owns a
 * ContentManager rooted at "Content", so Dispose unloads only the sounds this manager loaded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace DrMazing
{
    public class SoundManager : IDisposable
    {
        private Dictionary<string, SoundEffect> _soundEffects = new Dictionary<string, SoundEffect>();

        private ContentManager content;
        private Song song;
        private bool _isBackgroundPlaying = false;

        public SoundManager(IServiceProvider serviceProvider)
        {
            // Every effect is loaded eagerly here, so a missing asset throws during construction
            // rather than on first play.
            content = new ContentManager(serviceProvider, "Content");
            _soundEffects = new Dictionary<string, SoundEffect>();

            _soundEffects.Add("jump", content.Load<SoundEffect>(@"Audio\jump"));
            _soundEffects.Add("jumpHero2", content.Load<SoundEffect>(@"Audio\jumpHero2"));
            _soundEffects.Add("punch", content.Load<SoundEffect>(@"Audio\punch"));
            _soundEffects.Add("punchHero2", content.Load<SoundEffect>(@"Audio\punchHero2"));
            _soundEffects.Add("punch2", content.Load<SoundEffect>(@"Audio\punch2"));
            _soundEffects.Add("punch2Hero2", content.Load<SoundEffect>(@"Audio\punch2Hero2"));
            _soundEffects.Add("shocked", content.Load<SoundEffect>(@"Audio\shocked"));
            _soundEffects.Add("click", content.Load<SoundEffect>(@"Audio\click"));
            _soundEffects.Add("fail", content.Load<SoundEffect>(@"Audio\fail"));
            _soundEffects.Add("failHero2", content.Load<SoundEffect>(@"Audio\failHero2"));
            _soundEffects.Add("lazer", content.Load<SoundEffect>(@"Audio\lazer"));
			_soundEffects.Add("lazerGroup", content.Load<SoundEffect>(@"Audio\lazerGroup"));
			_soundEffects.Add("missle", content.Load<SoundEffect>(@"Audio\missle"));
            _soundEffects.Add("throw", content.Load<SoundEffect>(@"Audio\throw"));
            _soundEffects.Add("zap", content.Load<SoundEffect>(@"Audio\zap"));
            _soundEffects.Add("explode", content.Load<SoundEffect>(@"Audio\explode"));
            _soundEffects.Add("explodeBadGuy", content.Load<SoundEffect>(@"Audio\explodeBadGuy"));
            _soundEffects.Add("explosion-02", content.Load<SoundEffect>(@"Audio\explosion-02"));
            _soundEffects.Add("Evil_Growl", content.Load<SoundEffect>(@"Audio\Evil_Growl"));
			_soundEffects.Add("yeah", content.Load<SoundEffect>(@"Audio\yeah"));
			_soundEffects.Add("intro1", content.Load<SoundEffect>(@"Audio\intro1"));
			_soundEffects.Add("alright", content.Load<SoundEffect>(@"Audio\alright"));
			_soundEffects.Add("fallingShip", content.Load<SoundEffect>(@"Audio\fallingShip"));
			_soundEffects.Add("fall", content.Load<SoundEffect>(@"Audio\fall"));
			_soundEffects.Add("robotYell", content.Load<SoundEffect>(@"Audio\robotYell"));
			_soundEffects.Add("fulgoraLaugh", content.Load<SoundEffect>(@"Audio\fulgoraLaugh"));
			_soundEffects.Add("lastBossLaugh", content.Load<SoundEffect>(@"Audio\lastBossLaugh"));
			_soundEffects.Add("hit", content.Load<SoundEffect>(@"Audio\hit"));
        }

        public void Update()
        {

        }

        public bool IsBackgroundPlaying()
        {
            return _isBackgroundPlaying;
        }

        /// <summary>
        /// Unknown names are ignored, and after Dispose the table is null, so calls do nothing.
        /// Each effect plays at half volume with no pitch shift or pan.
        /// </summary>
        public void PlaySound(string soundName)
        {
            if (_soundEffects != null)
            {
                if(_soundEffects.ContainsKey(soundName))
                _soundEffects[soundName].Play(.5f, 0.0f, 0.0f);
            }
        }

        public void PlayBackgroundSound(string soundName)
        {
            //if there's already a song playing and it hasn't changed, leave it going
            if (song == null || (song != null && song != content.Load<Song>(soundName)))
            {
                MediaPlayer.Stop();
                song = content.Load<Song>(soundName);
            }
            
            // Playback starts whenever the player is not Playing, which restarts a paused or
            // stopped track from its beginning. Repeat and a volume of 0.4 are set each time.
            if (song != null && MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Volume = .4f;
                MediaPlayer.Play(song);
            }

        }

        public void StopAllSounds()
        {
            // Only the MediaPlayer song is stopped. Effects started by PlaySound are not tracked,
            // so they play to their end.
            MediaPlayer.Stop();
        }

        public void StopBackgroundSounds()
        {
            StopAllSounds();
        }

        public void Dispose()
        {
            // Unload disposes every asset this manager loaded. The table is then cleared and
            // nulled, so later PlaySound calls do nothing.
            content.Unload();
            _soundEffects.Clear();
            _soundEffects = null;
        }
    }
}
