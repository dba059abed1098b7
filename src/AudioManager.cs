/*
 * Static audio front end over XACT. Initialize stores the game, whose random generator drives the
 * ambient timing. LoadContent opens the engine, both banks and the two volume categories, and
 * Update must then run every frame to pump the engine and repeat an ambient cue. Pause and the
 * volume setters need LoadContent to have run first, while PlayCue quietly does nothing until the
 * engine and both banks exist.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace Paipa{

    class AudioManager
    {
        public static AudioEngine audioEngine;
        public static SoundBank soundBank;
        public static WaveBank waveBank;
        public static AudioCategory AmbientCategory;
        public static AudioCategory SfxCategory;

        /// <summary>
        /// Volumes are whole percentages divided by 100 when applied, so these starting values
        /// match the 0.25 and 0.5 set in LoadContent.
        /// </summary>
        public static int AmbientVolume = 25;
        public static int SfxVolume = 50;
        public static float AmbientSoundDefaultTime = 5.0f;
        /// <summary>
        /// Seconds until the next ambient cue; the countdown runs only while this is above zero, so
        /// zero leaves the ambient loop stopped.
        /// </summary>
        public static float AmbientSoundTimer;

	public static Game1 Game;

	public static bool Paused; // if the game has paused the sound

        // Disable creation of objects for this class.
        AudioManager() 
        {

        }

        public static void Initialize(Game1 game) 
        {
		Game = game;
        }

        public static void LoadContent()
        {
            audioEngine = new AudioEngine("Content\\Audio\\Audio.xgs");

            waveBank = new WaveBank(audioEngine, "Content\\Audio\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Audio\\Sound Bank.xsb");

            AmbientCategory = audioEngine.GetCategory("Ambient");
            AmbientCategory.SetVolume(0.25f);

            SfxCategory = audioEngine.GetCategory("Sfx");
            SfxCategory.SetVolume(0.5f);
        }

        public static void Pause(bool bPaused)
        {
            // Update also reads this flag, so pausing freezes the ambient countdown as well as the
            // playing sounds.
            Paused = bPaused;

            if (Paused)
            {
                AmbientCategory.Pause();
                SfxCategory.Pause();
            }
            else
            {
                AmbientCategory.Resume();
                SfxCategory.Resume();
            }
        }

	public static void PlayBackgroundSounds()
	{
		// Starts the ambient loop after a random delay in [0, 5) seconds; Initialize must already
		// have set Game.
		AmbientSoundTimer = (float)Game.Rand.NextDouble() * AmbientSoundDefaultTime;
	}
	
	public static void Update(GameTime gameTime)
        {
            audioEngine.Update();

            // Only count when game not Pause
            if ((AmbientSoundTimer > 0) && !Paused)
            {
                AmbientSoundTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (AmbientSoundTimer <= 0)
                {
                    // Each later cue comes 5 to 10 seconds after the last, e.g. a draw of 0.4
                    // gives 5 + 2 = 7 seconds.
                    AmbientSoundTimer = AmbientSoundDefaultTime + (float)Game.Rand.NextDouble() * AmbientSoundDefaultTime;
                    PlayCue("engine_noise");
                }
            }
        }

        public static void SetAmbientVolume(int iAmbient)
        {
            // A click plays only when the value changes and lands on a multiple of 5, so 24 to 25
            // clicks but 25 to 26 does not.
            if (AmbientVolume != iAmbient && (iAmbient % 5 == 0))
            {
                PlayCue("points_count");
            }

            AmbientVolume = iAmbient;
            AmbientCategory.SetVolume(AmbientVolume * 0.01f);
        }

        public static void SetSfxVolume(int iVolume)
        {
            if (SfxVolume != iVolume && (iVolume % 5 == 0))
            {
                PlayCue("points_count");
            }

            SfxVolume = iVolume;
            SfxCategory.SetVolume(SfxVolume * 0.01f);
        }

        public static void PlayCue(string cueName)
        {
            if (audioEngine != null && soundBank != null && waveBank != null)
            {
                soundBank.PlayCue(cueName);
            }
        }
    }
}
