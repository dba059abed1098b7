/*
 * A board piece that slides and turns smoothly and drives up to five optional particle emitters.
 * The Set*ParticleSystem methods create the emitters and store the shared Random and Board, so
 * they must run before any emission method that uses Rand. Each Update moves MoveTimer from 0 up
 * to 1 and RotationTimer from 1 down to 0, interpolating Position and Rotation. It then counts
 * down each emitter's Interval, fires its emission method when the interval runs out, counts down
 * Time, and turns emission off when time runs out, while the piece animates or when it is marked
 * for removal. RotateLeft and RotateRight start a quarter turn about Z, unless a tool locks the
 * piece.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    public class Piece : GameObject
    {
        /// <summary>
        /// Endpoints of the slide. Update interpolates between them by MoveTimer.
        /// </summary>
        public Vector3 startPosition = Vector3.Zero;
        public Vector3 targetPosition = Vector3.Zero;

        public Vector3 startRotation = Vector3.Zero;
        public Vector3 targetRotation = Vector3.Zero;

        /// <summary>
        /// Fraction of the slide done, from 0 to 1. It rises by elapsed seconds / MoveTime, so a
        /// 0.4 s move at 60 fps (about 0.0167 s per frame) gains about 0.042 per frame and takes
        /// about 24 frames. Update only ever sets bFinishedMoving to true, so starting a move means
        /// resetting MoveTimer below 1 and clearing the flag elsewhere.
        /// </summary>
        public float MoveTimer;
        public float MoveTime = 0.4f;

        /// <summary>
        /// Counts down from 1, which is set by RotateLeft/RotateRight, to 0 over RotationTime
        /// seconds.
        /// </summary>
        public float RotationTimer;
        public float RotationTime = 0.15f;

        /// <summary>
        /// Both must be true for a rotation to start and for any emission to begin, and either
        /// being false turns emission off in Update.
        /// </summary>
        public bool bFinishedMoving = true;
        public bool bFinishedRotating = true;

        public IntPosition rasterPosition = new IntPosition(0, 0, 0);

        /// <summary>
        /// Gates steam, bubbles and drops. It does not gate sparks or dust.
        /// </summary>
        public bool bConnectedToSource = true;
        
        public Tool tool;

        //Particles

        public ParticleEmitter steamEmitter;
        public ParticleSystem SteamParticles;

        public ParticleEmitter dropsEmitter;
        public ParticleSystem DropsParticles;

        public ParticleEmitter sparksEmitter;
        public ParticleSystem SparksParticles;

        public ParticleEmitter bubblesEmitter;
        public ParticleSystem BubblesParticles;

        public ParticleEmitter dustEmitter;
        public ParticleSystem DustParticles;

        /// <summary>
        /// Shared by every emission method. Whichever Set*ParticleSystem call ran last decides
        /// these values.
        /// </summary>
        System.Random Rand;
        Board Board;

        public uint Points;
        public Color PointsColor;

        /// <summary>
        /// Blocks rotation, steam and bubbles, and forces steam, bubbles, drops and sparks emission
        /// off. Dust ignores it.
        /// </summary>
        public bool ToBeRemoved = false;

        public int iPiecesAboveThis;

        public Timer animatedRotationTimer;

        public Piece connectedPiece1;
        public Piece connectedPiece2;
        public Piece connectedPiece3;
        public Piece connectedPiece4;

        public int iHowFar;

        public EPipeType PipeType;
        /// <summary>
        /// Local-space points. Steam, Bubbles and Drop pick index 0 or 1 with Rand.Next(2), so the
        /// list needs at least two entries.
        /// </summary>
        public List<Vector3> EndPositions;

        public Piece(Game1 game)
        {
            // Starts at a random value in [0, 5) so pieces do not animate in step.
            animatedRotationTimer = new Timer(5 * (float)game.Rand.NextDouble());
            // The tool's currentTool locks rotation and enables sparks.
            tool = new Tool(this);
        }

        public void SetSparksParticleSystem(ParticleSystem sparksParticles, System.Random rand, Board board)
        {
            SparksParticles = sparksParticles;
            Rand = rand;
            Board = board;

            // With a null system no emitter is created, and Update and Spark skip the null
            // emitter.
            if (SparksParticles != null)
            {
                // The emitter gets the settings' current Interval as an argument. The overwrite
                // below changes the shared settings object that later calls read.
                sparksEmitter = new ParticleEmitter(Board.Game, SparksParticles, SparksParticles.settings.ParticlesPerSecond, Vector3.Zero, Vector3.Zero, SparksParticles.settings.DefaultTime, SparksParticles.settings.Time, SparksParticles.settings.Interval);
                // Random value in [0, 2) for sparks. Steam, drops and dust use [0, 10), and
                // bubbles use a fixed 5.
                SparksParticles.settings.Interval = (float)Rand.NextDouble() * 2;
            }
        }

        public void SetSteamParticleSystem(ParticleSystem steamParticles, System.Random rand, Board board)
        {
            SteamParticles = steamParticles;

            Rand = rand;
            Board = board;

            if (SteamParticles != null)
            {
                steamEmitter = new ParticleEmitter(Board.Game, SteamParticles, SteamParticles.settings.ParticlesPerSecond, Vector3.Zero, Vector3.Zero, SteamParticles.settings.DefaultTime, SteamParticles.settings.Time, SteamParticles.settings.Interval);
                SteamParticles.settings.Interval = (float)Rand.NextDouble() * 10;
            }
        }

        public void SetBubblesParticleSystem(ParticleSystem bubblesParticles, System.Random rand, Board board)
        {
            BubblesParticles = bubblesParticles;
            Rand = rand;
            Board = board;

            if (BubblesParticles != null)
            {
                bubblesEmitter = new ParticleEmitter(Board.Game, BubblesParticles, BubblesParticles.settings.ParticlesPerSecond, Vector3.Zero, Vector3.Zero, BubblesParticles.settings.DefaultTime, BubblesParticles.settings.Time, BubblesParticles.settings.Interval);
                BubblesParticles.settings.Interval = 5f;
            }
        }

        public void SetDropsParticleSystem(ParticleSystem dropsParticles, System.Random rand, Board board)
        {
            DropsParticles = dropsParticles;
            Rand = rand;
            Board = board;

            if (DropsParticles != null)
            {
                dropsEmitter = new ParticleEmitter(Board.Game, DropsParticles, DropsParticles.settings.ParticlesPerSecond, Vector3.Zero, Vector3.Zero, DropsParticles.settings.DefaultTime, DropsParticles.settings.Time, DropsParticles.settings.Interval);
                DropsParticles.settings.Interval = (float)Rand.NextDouble() * 10;
            }
        }

        public void SetDustParticleSystem(ParticleSystem dustParticles, System.Random rand, Board board)
        {
            DustParticles = dustParticles;
            Rand = rand;
            Board = board;

            if (DustParticles != null)
            {
                dustEmitter = new ParticleEmitter(Board.Game, DustParticles, DustParticles.settings.ParticlesPerSecond, Vector3.Zero, Vector3.Zero, DustParticles.settings.DefaultTime, DustParticles.settings.Time, DustParticles.settings.Interval);
                DustParticles.settings.Interval = (float)Rand.NextDouble() * 10;
            }
        }

        public void InitParticleEmitter(ParticleEmitter emitter)
        {
            // Transforming the origin by World gives the piece's world-space centre, which equals
            // Position once World is up to date.
            emitter.position = Vector3.Transform(Vector3.Zero, World);
        }

        public void Spark(GameTime gameTime)
        {
            if (sparksEmitter != null)
            {
                if (bFinishedMoving && bFinishedRotating)
                {
                    sparksEmitter.bEmit = true;
                    // A 1 s interval makes sparks fire again about every second while a tool stays
                    // active.
                    sparksEmitter.Interval = 1f;
                    // Emission lasts a random fraction of DefaultTime. Update counts Time down and
                    // turns bEmit off at zero.
                    sparksEmitter.Time = sparksEmitter.DefaultTime * (float)Rand.NextDouble();
                    sparksEmitter.position = Vector3.Transform(Vector3.Zero, World);
                }
            }
        }

        public void Steam(GameTime gameTime)
        {
            if (ToBeRemoved == false)
            {
					if (steamEmitter != null)
					{
							if (bFinishedMoving && bFinishedRotating)
							{
								steamEmitter.bEmit = true;
								// The next burst comes 5 to 10 s later.
								steamEmitter.Interval = 5 + (float)Rand.NextDouble() * 5;
								steamEmitter.Time = steamEmitter.DefaultTime * (float)Rand.NextDouble();

								// A random direction in the XY plane at speed 50, plus a constant
								// +50 along Z.
								float randomAngle = (float)(Rand.NextDouble() * Math.PI * 2);

								steamEmitter.velocity.X = 50 * (float)Math.Cos(randomAngle);
								steamEmitter.velocity.Y = 50 * (float)Math.Sin(randomAngle);
								steamEmitter.velocity.Z = 50;
								// Emits from one of the first two pipe ends, moved into world
								// space with the World matrix from the previous Update.
								steamEmitter.position = Vector3.Transform(EndPositions[Rand.Next(2)], World);

								AudioManager.PlayCue("piece_steam");
							}
					}
            }
        }

        public void Bubbles(GameTime gameTime)
        {
            if (ToBeRemoved == false)
            {
					if (bubblesEmitter != null)
					{
							if (bFinishedMoving && bFinishedRotating)
							{
								bubblesEmitter.bEmit = true;
								bubblesEmitter.Interval = 5 + (float)Rand.NextDouble() * 5;
								bubblesEmitter.Time = bubblesEmitter.DefaultTime * (float)Rand.NextDouble();
								bubblesEmitter.position = Vector3.Transform(EndPositions[Rand.Next(2)], World);
							}
					}
            }
        }

        public void Drop(GameTime gameTime)
        {

            // The end is chosen before any check, and Interval is reset only on emission. If the
            // chosen end lies above the piece centre, Interval stays at or below zero and Update
            // retries next frame with another random end.
            Vector3 position = Vector3.Transform(EndPositions[Rand.Next(2)], World);

            // Drips come only from an end at or below the piece's centre height.
            if (position.Y <= Position.Y)
            {

					if (dropsEmitter != null)
					{

							if (bFinishedMoving && bFinishedRotating)
							{
								dropsEmitter.bEmit = true;
								dropsEmitter.Interval = 5 + (float)Rand.NextDouble() * 5;
								dropsEmitter.Time = dropsEmitter.DefaultTime * (float)Rand.NextDouble();

								dropsEmitter.position = position;
							}

					}

            }
        }

        public void Dust(GameTime gameTime)
        {
            if (dustEmitter != null)
            {
                if (bFinishedMoving && bFinishedRotating)
                {
                    dustEmitter.bEmit = true;
                    dustEmitter.Interval = 5 + (float)Rand.NextDouble() * 5;
                    dustEmitter.Time = dustEmitter.DefaultTime * (float)Rand.NextDouble();

                    // Emits at the piece centre, not at a pipe end. Update never counts down the
                    // dust Interval or calls this, so dust starts only when Dust is called
                    // directly.
                    dustEmitter.position = Position;
                }

            }
        }

        public override void Update(GameTime gameTime)
        {
            if (MoveTimer < 1)
            {
                // Position is set before the timer advances, so the frame that passes 1 still uses
                // the earlier fraction and the next frame snaps to targetPosition. Example:
                // MoveTimer 0.5 puts Position halfway.
                Position = startPosition + ((targetPosition - startPosition) * MoveTimer);
                MoveTimer += (float)gameTime.ElapsedGameTime.TotalSeconds * (1 / MoveTime);
            }
            else
            {
                Position = targetPosition;
                bFinishedMoving = true;
            }

            // Rotation
            if (RotationTimer > 0)
            {
                // Example: timer 1 and dt 0.05 s give a decrease of 0.05 / 0.15 ≈ 0.333. The timer
                // becomes 0.667 and Rotation is a third of the way to the target.
                RotationTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds * (1 / RotationTime);
                Rotation = startRotation + ((targetRotation - startRotation) * (1 - RotationTimer));

                // Snapping to targetRotation removes overshoot when the timer goes below zero.
                if (RotationTimer <= 0)
                {
                    Rotation = targetRotation;
                    bFinishedRotating = true;
                }
            }

            // Steam
            if (steamEmitter != null)
            {
                steamEmitter.Interval -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Steam only comes out above the current water height.
                if (bConnectedToSource == true && steamEmitter.Interval <= 0 && Position.Y > LevelManager.PlayerData.WaterHeight)
                {
                    Steam(gameTime);
                }

                // Every emitter is updated each frame, even with bEmit false.
                steamEmitter.Update(gameTime, Position);

                steamEmitter.Time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Emission stops when its time runs out, while the piece slides or turns, or once
                // it is marked for removal.
                if (ToBeRemoved == true || steamEmitter.Time <= 0 || (!bFinishedMoving || !bFinishedRotating))
                {
                    steamEmitter.bEmit = false;
                   
                }
            }

            // Bubbles
            if (bubblesEmitter != null)
            {
                bubblesEmitter.Interval -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Unlike steam, bubbles ignore the water height.
                if (bConnectedToSource == true && bubblesEmitter.Interval <= 0)
                {
                    Bubbles(gameTime);
                }

                bubblesEmitter.Update(gameTime, Position);

                bubblesEmitter.Time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (ToBeRemoved == true || bubblesEmitter.Time <= 0 || (!bFinishedMoving || !bFinishedRotating))
                {
                    bubblesEmitter.bEmit = false;
                }
            }

            // Drops
            if (dropsEmitter != null)
            {
                dropsEmitter.Interval -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (bConnectedToSource == true && dropsEmitter.Interval <= 0)
                {
                    Drop(gameTime);
                }

                dropsEmitter.Update(gameTime, Position);

                dropsEmitter.Time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (ToBeRemoved == true || dropsEmitter.Time <= 0 || (!bFinishedMoving || !bFinishedRotating))
                {
                    dropsEmitter.bEmit = false;
                }
            }

            // Sparks
            if (sparksEmitter != null)
            {
                sparksEmitter.Interval -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Sparks depend on an active tool rather than on the source connection.
                if (tool.currentTool != ETools.None && sparksEmitter.Interval <= 0)
                {
                    Spark(gameTime);
                }

                sparksEmitter.Update(gameTime, Position);

                sparksEmitter.Time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (ToBeRemoved == true || sparksEmitter.Time <= 0 || (!bFinishedMoving || !bFinishedRotating))
                {
                    sparksEmitter.bEmit = false;
                }
            }

            if (dustEmitter != null)
            {
                dustEmitter.Update(gameTime, Position);

                dustEmitter.Time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Dust keeps emitting while ToBeRemoved is set.
                if (dustEmitter.Time <= 0 || (!bFinishedMoving || !bFinishedRotating))
                {
                    dustEmitter.bEmit = false;
                }
            }

            tool.Update(gameTime);

            // The base update rebuilds World from this frame's interpolated Position and Rotation.
            // Emitter positions set earlier in this frame used the previous World.
            base.Update(gameTime);
        }

        public void RotateLeft()
        {
            // A piece holding a tool cannot turn. It only plays the locked cue.
            if (tool.currentTool != ETools.None)
            {
                AudioManager.PlayCue("piece_locked");
            }
            else if (bFinishedMoving == true && ToBeRemoved == false && bFinishedRotating == true)
            {
                // Requests made while the piece is sliding or turning are dropped, not queued.
                startRotation = Rotation;
                targetRotation = Rotation;
                // A quarter turn counter-clockwise about Z. Setting RotationTimer to 1 makes
                // Update animate it over RotationTime seconds.
                targetRotation.Z += (float)(Math.PI / 2);
                bFinishedRotating = false;
                RotationTimer = 1f;
                // The rotate sound plays only in single-player.
                if (StateManager.GetCurrentState() == EStates.Singleplayer)
                    AudioManager.PlayCue("piece_rotate");
            }
        }

        public void RotateRight()
        {
			if (tool.currentTool != ETools.None)
			{
                AudioManager.PlayCue("piece_locked");
			}
			else if (bFinishedMoving == true && ToBeRemoved == false && bFinishedRotating == true)
			{
					startRotation = Rotation;
					targetRotation = Rotation;
					// Same as RotateLeft, but a quarter turn the other way about Z.
					targetRotation.Z -= (float)(Math.PI / 2);
					bFinishedRotating = false;
					RotationTimer = 1f;
					if (StateManager.GetCurrentState() == EStates.Singleplayer)
						AudioManager.PlayCue("piece_rotate");
			}
        }

    }
}
