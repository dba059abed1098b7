/*
 * Runs one player's grid of rotatable straight and angled pipe pieces, with a fixed connector
 * beside each row on the left and right edges. The pieces fall into place, and the board then
 * finds a chain of linked pieces that joins a left connector to a right connector, or a closed
 * loop. It removes that chain one piece at a time on timers, drops the pieces above it and reuses
 * the removed pieces as new ones at the top of their columns. Construct the board, then call
 * LoadContent and BuildBoard, then call Update once per frame. The input methods move the cursor
 * and rotate the piece under it. The removal state (RemoveRow, RemoveRowCounter, piecesToMove and
 * the timers) is set by RemoveRowFromBoard and used up by later Update calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// Grid coordinates start at column 0 on the left and row 0 at the bottom. World X is centred
    /// on BoardPosition.X, and world Y grows with the row index from BoardPosition.Y.
    /// </summary>
    public class Board
    {
        /// <summary>
        /// Cursor model. Update moves it each frame onto the cell at CurrentPosition.
        /// </summary>
        public GameObject SelectBox = new GameObject();
        public GameObject SelectGlow = new GameObject();

        public Game1 Game;

        /// <summary>
        /// Playable pieces. Each one is found by its rasterPosition through a linear scan, and
        /// removed pieces stay in this list and are reinitialised in place.
        /// </summary>
        public List<Piece> pipes;
        /// <summary>
        /// Decorative pieces. They are drawn through the transform lists but are not in pipes, so
        /// lookups, linking and row searches never see them.
        /// </summary>
        public List<Piece> dekoPieces;
        /// <summary>
        /// connectors[0] holds the left column and connectors[1] the right column, each indexed by
        /// row.
        /// </summary>
        public Piece[][] connectors;

        //width of board
        public int ColPipes;

        //height of board
        public int RowPipes;

        Random Rand;

        public ParticleSystem steamParticles;
        public ParticleSystem dropsParticles;
        public ParticleSystem sparksParticles;
        public ParticleSystem bubblesParticles;
        public ParticleSystem dustParticles;
        public Vector3 BoardPosition;
        public Vector3 BoardScale = Vector3.One;
        public float BoardPieceScale = 1;

        public IntPosition CurrentPosition = new IntPosition();
        public int Level = 1;

        //timer for removing pieces
        List<Piece> RemoveRow = new List<Piece>();
        /// <summary>
        /// RemoveRow holds the chain being removed. piecesToMove collects the pieces above that
        /// chain, which drop once every piece in the chain has been removed.
        /// </summary>
        List<Piece> piecesToMove = new List<Piece>();
        /// <summary>
        /// Interval between removing successive pieces of the chain. RemoveRowFromBoard sets it so
        /// the whole chain takes DefaultRemoveTime.
        /// </summary>
        Timer RemovePieceInRowTimer = new Timer(0.2f);
        /// <summary>
        /// Number of pieces in RemoveRow already removed. When it equals RemoveRow.Count, the chain
        /// is complete and the refill runs.
        /// </summary>
        int RemoveRowCounter = 0;

        /// <summary>
        /// Scratch array for the four neighbour cells, reused for every piece on every frame.
        /// </summary>
        IntPosition[] neighbors = new IntPosition[4];
        /// <summary>
        /// One list per row holding the path walked from that row's left connector.
        /// </summary>
        List<Piece>[] rows;
        List<List<Piece>> loops;

        public PlayerIndex Owner;
        /// <summary>
        /// Per-type world matrices, each added together with its inverse. Update clears and
        /// rebuilds them every frame from the visible grid pieces and the decorative pieces.
        /// </summary>
        public List<Matrix> PipeTransforms;
        public List<Matrix> PipeInverseTransforms;
        public List<Matrix> AngleTransforms;
        public List<Matrix> AngleInverseTransforms;

        /// <summary>
        /// Filled once in AddConnector, since connectors never move.
        /// </summary>
        public List<Matrix> ConnectorTransformsLeft;
        public List<Matrix> ConnectorInverseTransformsLeft;
        public List<Matrix> ConnectorTransformsRight;
        public List<Matrix> ConnectorInverseTransformsRight;

        //timers for removing row
        public float DefaultRemoveTime = 1.0f;

        /// <summary>
        /// Matrices of the pieces in the chain being removed. RemoveRowFromBoard fills them and
        /// DeinitPiece takes out each piece as it goes.
        /// </summary>
        public List<Matrix> RemovePipeTransforms;
        public List<Matrix> RemovePipeInverseTransforms;
        public List<Matrix> RemoveAngleTransforms;
        public List<Matrix> RemoveAngleInverseTransforms;

        /// <summary>
        /// Cleared in RemoveRowFromBoard and removed from in DeinitPiece.
        /// </summary>
        public List<Matrix> UnlockPipeTransforms;
        public List<Matrix> UnlockPipeInverseTransforms;
        public List<Matrix> UnlockAngleTransforms;
        public List<Matrix> UnlockAngleInverseTransforms;

        //timers for ending the round
        public ETools LastTool;
        /// <summary>
        /// Combo window. It is set to 1 when all pieces settle and counts down to 0 over
        /// NoActionsDefaultTime seconds. A row completed while it is above 0 counts as a combo.
        /// </summary>
        public float NoActionsTimer = 0.0f;
        Timer RemoveRowGlowTimer = new Timer(1.0f);
        public float NoActionsDefaultTime = 0.5f;
        /// <summary>
        /// True when every grid piece reported bFinishedMoving on the last Update.
        /// </summary>
        public bool AllFinishedMoving = false;
        /// <summary>
        /// Set for a combo row so RemoveRowFromBoard doubles its points. RemoveRowFromBoard clears
        /// it again right after.
        /// </summary>
        public bool ComboRow = false;


        /// <summary>
        /// Only stores the settings and allocates empty lists and the per-row arrays. No pieces
        /// exist until BuildBoard runs, and BuildBoard needs Game's models to be loaded already.
        /// </summary>
        public Board(Game1 game, PlayerIndex owner, Vector3 boardPosition, int colsCount, int rowsCount, float boardScale, float pieceScale, Random rand, ParticleSystem steam, ParticleSystem drops, ParticleSystem sparks, ParticleSystem bubbles, ParticleSystem dust)
        {
            Rand = rand;
            Game = game;
            Owner = owner;

            steamParticles = steam;
            dropsParticles = drops;
            sparksParticles = sparks;
            bubblesParticles = bubbles;
            dustParticles = dust;

            BoardPosition = boardPosition;
            BoardScale = new Vector3(boardScale);
            BoardPieceScale = pieceScale;

            ColPipes = colsCount;
            RowPipes = rowsCount;

            pipes = new List<Piece>();
            dekoPieces = new List<Piece>();

            neighbors[0] = new IntPosition(0, 0, 0);
            neighbors[1] = new IntPosition(0, 0, 0);
            neighbors[2] = new IntPosition(0, 0, 0);
            neighbors[3] = new IntPosition(0, 0, 0);
            CurrentPosition = new IntPosition(0, 0, 0);

            rows = new List<Piece>[rowsCount];
            loops = new List<List<Piece>>();


            for (int i = 0; i < rowsCount; ++i)
                rows[i] = new List<Piece>();


            PipeTransforms = new List<Matrix>();
            PipeInverseTransforms = new List<Matrix>();
            AngleTransforms = new List<Matrix>();
            AngleInverseTransforms = new List<Matrix>();


            ConnectorTransformsLeft = new List<Matrix>();
            ConnectorInverseTransformsLeft = new List<Matrix>();
            ConnectorTransformsRight = new List<Matrix>();
            ConnectorInverseTransformsRight = new List<Matrix>();


            RemovePipeTransforms = new List<Matrix>();
            RemovePipeInverseTransforms = new List<Matrix>();
            RemoveAngleTransforms = new List<Matrix>();
            RemoveAngleInverseTransforms = new List<Matrix>();

            UnlockPipeTransforms = new List<Matrix>();
            UnlockPipeInverseTransforms = new List<Matrix>();
            UnlockAngleTransforms = new List<Matrix>();
            UnlockAngleInverseTransforms = new List<Matrix>();
        }

        public void LoadContent()
        {
            //load select box
            SelectBox = new GameObject();
            SelectBox.Model = Game.Content.Load<Model>("Models\\selectbox" + 0);
            SelectBox.Position = BoardPosition;
            SelectBox.Rotation = Vector3.Zero;
            SelectBox.Scale = BoardPieceScale;
            SelectBox.SphereColor = Color.White;
            SelectBox.SetWorldMatrix();
            // The box moves with the cursor, so its world matrix is recomputed, unlike the static
            // connectors.
            SelectBox.UpdateWorldMatrix = true;
            SelectBox.Visible = false;


            //load select glow
            SelectGlow = new GameObject();
            SelectGlow.Model = Game.Content.Load<Model>("Models\\selectglow" + 0);
            SelectGlow.Position = BoardPosition;
            SelectGlow.Rotation = Vector3.Zero;
            SelectGlow.Scale = BoardPieceScale;
            SelectGlow.SphereColor = Color.White;
            SelectGlow.SetWorldMatrix();
            SelectBox.Visible = false;
        }

        /// <summary>
        /// Creates ColPipes × RowPipes pieces in row-major order, starting from row 0, and then one
        /// connector per row on each side. Calling it again clears pipes but keeps appending to the
        /// connector transform lists.
        /// </summary>
        public void BuildBoard()
        {
            pipes.Clear();
            //add game pipes
            for (int y = 0; y < RowPipes; ++y)
                for (int x = 0; x < ColPipes; ++x)
                {
                    Piece new_pipe = AddPiece(x, y);
                    InitPiece(new_pipe, x, y);
                }
            //add left and right connectors
            connectors = new Piece[2][];
            connectors[0] = new Piece[RowPipes];
            connectors[1] = new Piece[RowPipes];
            // The right connector is turned by π around Z so that its ends face back into the
            // grid.
            for (int i = 0; i < RowPipes; ++i)
            {
                AddConnector(0, i, Vector3.Zero);
                AddConnector(1, i, new Vector3(0, 0, MathHelper.Pi));
            }
        }

        /// <summary>
        /// Places a connector one cell outside the grid. With ColPipes = 6 and scale 1, the left
        /// connector sits at X = -3.5 and the right one at 7 - 3.5 = 3.5, while the grid columns
        /// span -2.5 to 2.5.
        /// </summary>
        public void AddConnector(int posX, int posY, Vector3 vRotation)
        {
            //add connectors
            connectors[posX][posY] = new Piece(Game);
            if (posX == 0)
            {
                connectors[posX][posY].Position.X = -(0.5f * (ColPipes + 1) * BoardScale.X);
                connectors[posX][posY].PipeType = EPipeType.LeftConnector;
            }
            else
            {
                connectors[posX][posY].Position.X = (ColPipes + 1) * BoardScale.X - (0.5f * (ColPipes + 1) * BoardScale.X);
                connectors[posX][posY].PipeType = EPipeType.RightConnector;
            }

            // Y gets no offset here, because BoardPosition is added to the whole vector on the
            // next lines.
            connectors[posX][posY].Position.Y = posY * BoardScale.Y;
            connectors[posX][posY].Position.Z = 0;
            connectors[posX][posY].Position += BoardPosition;
            connectors[posX][posY].Rotation = vRotation;
            connectors[posX][posY].Scale = BoardPieceScale;
            connectors[posX][posY].rasterPosition.X = posX;
            connectors[posX][posY].rasterPosition.Y = posY;
            connectors[posX][posY].SphereColor = Color.Red;
            connectors[posX][posY].SetWorldMatrix();
            // Connectors never move, so the matrix computed just above is final. That is why their
            // transforms are recorded here only once.
            connectors[posX][posY].UpdateWorldMatrix = false;

            // TestCollision needs these EndPositions to tell whether a grid piece touches this
            // connector.
            if (posX == 0)
            {
                ConnectorTransformsLeft.Add(connectors[posX][posY].World);
                ConnectorInverseTransformsLeft.Add(Matrix.Invert(connectors[posX][posY].World));
                connectors[posX][posY].EndPositions = Game.connModelLeft.endPositions;
            }
            else
            {
                ConnectorTransformsRight.Add(connectors[posX][posY].World);
                ConnectorInverseTransformsRight.Add(Matrix.Invert(connectors[posX][posY].World));
                connectors[posX][posY].EndPositions = Game.connModelRight.endPositions;
            }
        }

        /// <summary>
        /// Only creates the piece, wires up its particle systems and adds it to pipes. Type,
        /// position, rotation, tool and points are all set afterwards by InitPiece.
        /// </summary>
        private Piece AddPiece(int x, int y)
        {
            Piece new_pipe = new Piece(Game);
            new_pipe.targetRotation = new Vector3(0.0f);
            new_pipe.SphereColor = Color.Blue;
            new_pipe.Color = new Vector3(1f, 1f, 1f);
            new_pipe.Scale = BoardPieceScale;
            new_pipe.SetSteamParticleSystem(steamParticles, Rand, this);
            new_pipe.SetDropsParticleSystem(dropsParticles, Rand, this);
            new_pipe.SetSparksParticleSystem(sparksParticles, Rand, this);
            new_pipe.SetBubblesParticleSystem(bubblesParticles, Rand, this);
            new_pipe.SetDustParticleSystem(dustParticles, Rand, this);
            pipes.Add(new_pipe);
            return new_pipe;
        }

        /// <summary>
        /// Decorative pieces use the column formula with (ColPipes - 1), so with ColPipes = 6 and
        /// posX = 0 the X is -2.5, the same as grid column 0. Fractional positions are allowed, but
        /// rasterPosition truncates them.
        /// </summary>
        public void AddDekoPiece(EPipeType pipeType, float posX, float posY, float posZ, Vector3 vRotation, bool animated, float scale)
        {
            Piece p = new Piece(Game);
            p.PipeType = pipeType;
            p.targetPosition.X = -(0.5f * (ColPipes - 1) * BoardScale.X) + posX * BoardScale.X;
            p.targetPosition.Y = posY * BoardScale.Y;
            p.targetPosition.Z = posZ * BoardScale.Z;
            p.targetPosition += BoardPosition;
            p.Position = p.startPosition = p.targetPosition;
            p.targetRotation = p.startRotation = p.Rotation = vRotation;
            p.rasterPosition.X = (int)posX;
            p.rasterPosition.Y = (int)posY;
            p.SphereColor = Color.Black;
            p.Scale = 1;
            p.SetWorldMatrix();

            // A decorative piece recomputes its world matrix only if it is animated. Otherwise the
            // matrix computed above stays fixed.
            p.UpdateWorldMatrix = animated;
            
            // These entries last only until the next Update clears the lists. After that, Update's
            // decorative loop re-adds every decorative piece each frame.
            switch (p.PipeType)
            {
                case EPipeType.Pipe:
                    {
                        PipeTransforms.Add(p.World);
                        PipeInverseTransforms.Add(Matrix.Invert(p.World));
                        break;
                    }
                case EPipeType.Angle:
                    {
                        AngleTransforms.Add(p.World);
                        AngleInverseTransforms.Add(Matrix.Invert(p.World));
                        break;
                    }
                }

            dekoPieces.Add(p);
        }

        /// <summary>
        /// Returns a tool for a new piece, or None. Each of the four tools has the same chance, but
        /// only once the player's level reaches that tool's threshold.
        /// </summary>
        ETools GetRandomTool()
        {
            const int level_oilcan = 7;
            const int level_hammer = 14;
            const int level_cloth = 21;
            const int level_wrench = 28;
            // The offset level rises from 0 at player level 20 to 20 at level 40, and temp rises
            // with it from 12 to 20.
            int level = LevelManager.PlayerData.Level - 20;
            level = Math.Max(level, 0);

            //the number of actions until the next tool appears
            float temp = (12 + 8 * Math.Min(((float)level / 20), 1));
            // Worked example: at offset level 0, temp goes 12 → 3 → 33.3, so actionNumber falls in
            // 0..32. At offset level 20, temp goes 20 → 5 → 20, so actionNumber falls in 0..19.
            // Each tool case therefore has a chance between 1 in 33 and 1 in 20.
            temp /= 4.0f;
            temp = 100.0f / temp;
            int actionNumber = Math.Abs(Rand.Next()%(int)temp);

            //cheaty rand
            switch (actionNumber)
            {
                // Only values 0 to 3 can give a tool, and a gated tool falls through to None. For
                // example, at player level 10 only case 1 (Lube, from level 7) can succeed.
                case 0:
                    if (LevelManager.PlayerData.Level >= level_hammer)
                        return ETools.Hammer;
                    break;
                case 1:
                    if (LevelManager.PlayerData.Level >= level_oilcan)
                        return ETools.Lube;
                    break;
                case 2:
                    if (LevelManager.PlayerData.Level >= level_cloth)
                        return ETools.Cloth;
                    break;
                case 3:
                    if (LevelManager.PlayerData.Level >= level_wrench)
                        return ETools.Wrench;
                    break;
            }

            return ETools.None;
        }
        /// <summary>
        /// Used both for first placement and for reusing a removed piece at the top of its column.
        /// It resets the tool, points, rotation, type, removal flag and fall animation.
        /// </summary>
        private void InitPiece(Piece new_pipe, int x, int y)
        {
            new_pipe.tool.currentTool = GetRandomTool();
            new_pipe.tool.Alpha = 1;
            // Points grow with the tool: None gives 100, Lube 200, Hammer 300, Cloth 400 and
            // Wrench 500.
            uint clearPoints = 100;
            switch (new_pipe.tool.currentTool)
            {
                case ETools.Lube:
                    clearPoints = 200;
                    break;
                case ETools.Hammer:
                    clearPoints = 300;
                    break;
                case ETools.Cloth:
                    clearPoints = 400;
                    break;
                case ETools.Wrench:
                    clearPoints = 500;
                    break;
                default:
                    clearPoints = 100;
                    break;
            }
            new_pipe.Points = clearPoints;
            // The starting orientation is a random multiple of 90° about Z.
            new_pipe.targetRotation.Z = (Rand.Next() % 4) * MathHelper.PiOver2;
            new_pipe.Rotation = new_pipe.targetRotation;
            new_pipe.rasterPosition.X = x;
            new_pipe.rasterPosition.Y = y;
            // The X formula simplifies to (x + 1 - (ColPipes + 1) / 2) × scale. For ColPipes = 6
            // and scale 1, that gives -2.5 for column 0 and 2.5 for column 5.
            new_pipe.targetPosition.X = x * BoardScale.X + BoardScale.X - (0.5f * (ColPipes + 1) * BoardScale.X);
            new_pipe.targetPosition.Y = y * BoardScale.Y;
            new_pipe.targetPosition.Z = 0;
            new_pipe.targetPosition += BoardPosition;
            new_pipe.startPosition.X = new_pipe.targetPosition.X;
            // The piece starts 100 units above its target and is not finished moving, so
            // AllFinishedMoving stays false while it falls.
            new_pipe.startPosition.Y = new_pipe.targetPosition.Y + 100.0f;
            new_pipe.startPosition.Z = 0;
            new_pipe.Position = new_pipe.startPosition;
            new_pipe.Visible = true;
            new_pipe.bFinishedMoving = false;
            new_pipe.MoveTimer = 0.0f;
            new_pipe.ToBeRemoved = false;
            new_pipe.UpdateWorldMatrix = true;
            new_pipe.SetWorldMatrix();

            // Straight and angled pieces are equally likely. EndPositions must come from the
            // matching model, or linking tests the wrong ends.
            switch (Rand.Next() % 2)
            {
                case 0:
                    new_pipe.PipeType = EPipeType.Pipe;
                    new_pipe.EndPositions = Game.PipeModel.endPositions;
                    break;
                case 1:
                    new_pipe.PipeType = EPipeType.Angle;
                    new_pipe.EndPositions = Game.AngleModel.endPositions;
                    break;
            }
        }
        /// <summary>
        /// Called once per piece as the chain is removed. It shows the piece's points at its screen
        /// position, hides it and takes its matrix out of the remove and unlock lists.
        /// </summary>
        private void DeinitPiece(Piece old_pipe)
        {
            Vector3 screenPos = Game.GetScreenPosition(old_pipe.Position);
            ScoreDisplay.AddPiecePointsDisplay((int)screenPos.X, (int)screenPos.Y, old_pipe.Points);
            old_pipe.Visible = false;
            // Entries are removed by value, using the piece's current world matrix and its
            // inverse.
            switch (old_pipe.PipeType)
            {
                case EPipeType.Angle:
                    RemoveAngleTransforms.Remove(old_pipe.World);
                    RemoveAngleInverseTransforms.Remove(Matrix.Invert(old_pipe.World));
                    UnlockAngleTransforms.Remove(old_pipe.World);
                    UnlockAngleInverseTransforms.Remove(Matrix.Invert(old_pipe.World));
                    break;
                case EPipeType.Pipe:
                    RemovePipeTransforms.Remove(old_pipe.World);
                    RemovePipeInverseTransforms.Remove(Matrix.Invert(old_pipe.World));
                    UnlockPipeTransforms.Remove(old_pipe.World);
                    UnlockPipeInverseTransforms.Remove(Matrix.Invert(old_pipe.World));
                    break;
            }
            AudioManager.PlayCue("pipe_break");
        }

        /// <summary>
        /// Lowers the piece by iHowFar rows. rasterPosition changes at once, while the visible
        /// position is animated from where the piece is now.
        /// </summary>
        public void MoveDownPiece(Piece movePiece)
        {
            int y = movePiece.rasterPosition.Y;
            // The new row is set right away, so lookups find the piece at its target cell even
            // while it is still falling.
            movePiece.rasterPosition.Y = y - movePiece.iHowFar;

            movePiece.bFinishedMoving = false;
            movePiece.MoveTimer = 0.0f;
            movePiece.startPosition.X = movePiece.Position.X;
            movePiece.startPosition.Y = movePiece.Position.Y;
            movePiece.startPosition.Z = 0;
            movePiece.targetPosition.X = movePiece.startPosition.X;
            // Only Y changes. For example, with iHowFar = 1, a piece in row 3 gets a target of 2 ×
            // BoardScale.Y + BoardPosition.Y.
            movePiece.targetPosition.Y = ((y - movePiece.iHowFar) * BoardScale.Y) + BoardPosition.Y;
            movePiece.targetPosition.Z = 0;
            AllFinishedMoving = false;
        }

        /// <summary>
        /// Each frame runs these steps in order: animate the pieces and rebuild the transforms,
        /// finish any completed removal, relink the neighbours, search for a new chain only when
        /// everything has settled, remove the next piece of a pending chain, and count down the
        /// combo window.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //update the select box
            SelectBox.Position.X = CurrentPosition.X * BoardScale.X + BoardScale.X - (0.5f * (ColPipes + 1) * BoardScale.X);
            // Uses the same column-to-X formula as InitPiece, so the box lines up with the piece
            // under the cursor.
            SelectBox.Position.Y = CurrentPosition.Y * BoardScale.Y;
            SelectBox.Position.Z = 0;
            SelectBox.Position += BoardPosition;
            // The box copies the rotation of the piece under the cursor. If the cell has no piece,
            // it keeps its last rotation.
            if (GetCurrentPiece(0) != null)
            {
                SelectBox.Rotation = GetCurrentPiece(0).Rotation;
            }
            SelectBox.Update(gameTime);
            //update the select glow
            SelectGlow.World = SelectBox.World;

            // The instance lists are rebuilt from scratch each frame, so hidden pieces drop out
            // and moving pieces carry their current matrices.
            PipeTransforms.Clear();
            PipeInverseTransforms.Clear();
            AngleTransforms.Clear();
            AngleInverseTransforms.Clear();

            bool bFinished = true;
            bool bTool = false;
            for (int i = 0; i < pipes.Count; ++i)
            {
                if(pipes[i] != null)
                {
                    pipes[i].Update(gameTime);
                    bFinished = bFinished && pipes[i].bFinishedMoving;
                    // bTool becomes true if any grid piece carries a tool. It is only used for the
                    // tutorial below.
                    bTool |= (pipes[i].tool.currentTool != ETools.None);
                    if (pipes[i].Visible)
                    {
                        switch (pipes[i].PipeType)
                        { 
                            case EPipeType.Pipe:
                                {
                                    PipeTransforms.Add(pipes[i].World);
                                    PipeInverseTransforms.Add(Matrix.Invert(pipes[i].World));
                                    break;
                                }
                            case EPipeType.Angle:
                                {
                                    AngleTransforms.Add(pipes[i].World);
                                    AngleInverseTransforms.Add(Matrix.Invert(pipes[i].World));
                                    break;
                                }
                        }
                    }
                    // The flag is cleared for every piece and set again only along the path
                    // FindCompleteRows walks. While a removal is pending or a piece is moving, no
                    // piece is flagged.
                    pipes[i].bConnectedToSource = false;
                }
            }

            //begin a new round
            if (bFinished == true && AllFinishedMoving == false)
                NoActionsTimer = 1.0f;
            // The combo window opens only on the frame when the board changes from moving to fully
            // settled, not on every settled frame.
            AllFinishedMoving = bFinished;

            if (Tutorial.ShowTutorial)
            {
                if (bTool)
                {
                    if (bFinished)
                        Tutorial.FirstToolAppeared = true;
                }
            }

            // These tutorial flags describe the tool of the piece under the cursor and are
            // overwritten every frame.
            Piece p = GetPieceFromList(CurrentPosition.X, CurrentPosition.Y);
            if (Tutorial.ShowTutorial && p != null)
            {
                Tutorial.FirstOilCanSelected = (p.tool.currentTool == ETools.Lube);
                Tutorial.FirstHammerSelected = (p.tool.currentTool == ETools.Hammer);
                Tutorial.FirstWrenchSelected = (p.tool.currentTool == ETools.Wrench);
                Tutorial.FirstClothSelected = (p.tool.currentTool == ETools.Cloth);
            }


            // Decorative pieces are always drawn, whether or not they are visible.
            for (int i = 0; i < dekoPieces.Count; ++i)
            {
                switch (dekoPieces[i].PipeType)
                { 
                    case EPipeType.Pipe:
                        {
                            PipeTransforms.Add(dekoPieces[i].World);
                            PipeInverseTransforms.Add(Matrix.Invert(dekoPieces[i].World));
                            break;
                        }
                    case EPipeType.Angle:
                        {
                            AngleTransforms.Add(dekoPieces[i].World);
                            AngleInverseTransforms.Add(Matrix.Invert(dekoPieces[i].World));
                            break;
                        }
                }
            }


            // The refill runs only after every piece of the chain has been removed and one more
            // interval has passed since the last removal.
            if (RemoveRow.Count > 0 && RemoveRowCounter == RemoveRow.Count &&
                RemovePieceInRowTimer.HasFinished())
            {
                // The pieces above the removed cells drop by the iHowFar that RemoveRowFromBoard
                // computed.
                foreach (Piece p2 in piecesToMove)
                {
                    if (p2 != null)
                        MoveDownPiece(p2);
                }
                piecesToMove.Clear();

                //compute on how many pieces a bonus was used
                //and apply the bonus
                LevelManager.ComputeScore(RemoveRow);

                // Scoring happens before this loop because InitPiece overwrites each piece's tool
                // and Points. Each removed piece comes back above the iPiecesAboveThis pieces that
                // stayed in its column.
                foreach (Piece p2 in RemoveRow)
                {
                    InitPiece(p2, p2.rasterPosition.X, p2.rasterPosition.Y + p2.iPiecesAboveThis);
                }

                RemoveRow.Clear();

                //reset glow
                Renderer.GlowPulse = 0;
                Renderer.GlowDirection = 0;

                //continue to increase water
                LevelManager.PauseWaterLevelIncrease = false;
                // Water rise was paused while the chain was removed and resumes here.
                LevelManager.DecreaseWaterLevel();

                Tutorial.ConnectionsCreated++;
            }
            //rasterized grid, assuming on x the size of the pipes is 2 and on x 1
            FlagConnectedPieces();

            //find complete rows
            if (RemoveRow.Count == 0 && AllFinishedMoving == true)
            {
                // This search runs after FlagConnectedPieces has relinked this frame. It needs
                // fresh links, and the connector links it adds last only until the next relink.
                // Rows are checked first, and loops only when no row was found.
                FindCompleteRows();
                if (RemoveRow.Count == 0)
                    FindLoops();
            }

            // The glow timer restarts when a chain is found. The first piece is removed only after
            // it runs out.
            RemoveRowGlowTimer.Update(gameTime);
            if (RemoveRow.Count > 0 && RemoveRowGlowTimer.HasFinished())
            {
                // Removes at most one piece per interval, then restarts the interval for the next
                // piece.
                RemovePieceInRowTimer.Update(gameTime);
                if (RemovePieceInRowTimer.HasFinished() &&
                    RemoveRowCounter < RemoveRow.Count)
                {
                    RemoveRow[RemoveRowCounter].Dust(gameTime);
                    DeinitPiece(RemoveRow[RemoveRowCounter]);
                    ++RemoveRowCounter;
                    RemovePieceInRowTimer.RestartTimer();
                }
            }


            //update the last game tool timer
            if (NoActionsTimer > 0)
            {
                // Dividing by NoActionsDefaultTime makes the window close in that many seconds:
                // with 0.5, a value of 1 reaches 0 after half a second.
                NoActionsTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds * (1.0f / NoActionsDefaultTime);
                if (NoActionsTimer < 0)
                {
                    NoActionsTimer = 0;
                }
            }

        }
        /// <summary>
        /// Moves the cursor one cell and clamps it to the grid. The move sound plays only if the
        /// cursor actually moved.
        /// </summary>
        public void MoveSelectBox(int whichBox, EDirection direction)
        {
            int newX = CurrentPosition.X;
            int newY = CurrentPosition.Y;
            //move box according to number
            if (direction == EDirection.Down)
            {
                // Down lowers the row index, because row 0 is the bottom row.
                --newY;
                if (newY < 0)
                    newY = 0;
                else
                    AudioManager.PlayCue("selectbox_move");
            }

            if (direction == EDirection.Up)
            {
                ++newY;
                if (newY > RowPipes - 1)
                    newY = RowPipes - 1;
                else
                    AudioManager.PlayCue("selectbox_move");
            }

            if (direction == EDirection.Left)
            {
                --newX;
                if (newX < 0)
                    newX = 0;
                else
                    AudioManager.PlayCue("selectbox_move");
            }


            if (direction == EDirection.Right)
            {
                ++newX;
                if (newX > ColPipes - 1)
                    newX = ColPipes - 1;
                else
                    AudioManager.PlayCue("selectbox_move");
            }

            // Only real moves count toward the tutorial, not presses that hit an edge.
            if (Tutorial.ShowTutorial && (newX != CurrentPosition.X || newY != CurrentPosition.Y))
            {
                Tutorial.SelectorMovements++;
            }

            CurrentPosition.X = newX;
            CurrentPosition.Y = newY;
        }

        /// <summary>
        /// Rotation is blocked for pieces already marked for removal, so a chain being removed
        /// cannot be changed.
        /// </summary>
        public void RotateRightCurrentPiece(int whichBox)
        {
            Piece p = GetPieceFromList(CurrentPosition.X, CurrentPosition.Y);
            if (p != null && !p.ToBeRemoved)
            {
                p.RotateRight();
                if (Tutorial.ShowTutorial)
                {
                    Tutorial.PieceRotations++;
                }
            }
        }
        public void RotateLeftCurrentPiece(int whichBox)
        {
            Piece p = GetPieceFromList(CurrentPosition.X, CurrentPosition.Y);
            if (p != null && !p.ToBeRemoved)
            {
                p.RotateLeft();
                if (Tutorial.ShowTutorial)
                {
                    Tutorial.PieceRotations++;
                }
            }
        }

        /// <summary>
        /// Returns the first grid piece at the cell, or null if there is none. Decorative pieces
        /// and connectors are not searched.
        /// </summary>
        public Piece GetPieceFromList(int x, int y)
        {
            foreach (Piece p in pipes)
            {
                if (p.rasterPosition.X == x && p.rasterPosition.Y == y)
                {
                    return p;
                }
            }
            return null;
        }
        /// <summary>
        /// Always returns the piece at the cursor.
        /// </summary>
        public Piece GetCurrentPiece(int whichBox)
        {
            return GetPieceFromList(CurrentPosition.X, CurrentPosition.Y);
        }

        /// <summary>
        /// Searches for a closed cycle of linked pieces. Starting from each settled piece, it
        /// follows links until it hits a dead end or comes back to the start. Only the first cycle
        /// found is removed.
        /// </summary>
        void FindLoops()
        {
            for (int row = 0; row < RowPipes; row++)
                for (int col = 0; col < ColPipes; col++)
                {
                    Piece p = GetPieceFromList(col, row);
                    if (p != null && p.Visible && p.bFinishedMoving && p.bFinishedRotating && !p.ToBeRemoved)
                    {
                        // Find all pipes which must be removed
                        Piece prevPiece = null;
                        // Starting from one of p's links as the previous step makes the first
                        // GetNextInRow move to p's other link. If p has no links, this gives null
                        // and the walk ends at once.
                        Piece nextPiece = (p.connectedPiece1 == null) ? p.connectedPiece2 : p.connectedPiece1;
                        Piece currentPiece = p;
                        List<Piece> foundPipes = new List<Piece>();
                        while (true)
                        {
                            // The three references shift forward one step, so the walk never goes
                            // back to the piece it just came from.
                            prevPiece = nextPiece;
                            nextPiece = currentPiece;
                            currentPiece = GetNextInRow(prevPiece, nextPiece);
                            if (currentPiece == null)
                            {
                                break;
                            }
                            foundPipes.Add(currentPiece);
                            // A return to the start closes the cycle. foundPipes then holds every
                            // piece on it, with p as the last entry.
                            if (currentPiece == p)
                            {
                                ScoreDisplay.RecursiveAnomaly();
                                RemoveRowFromBoard(foundPipes);
                                Tutorial.FirstRecursiveAnomaly = true;
                                return;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// For each row whose column-0 piece touches the left connector, it walks the links. It
        /// stops at a dead end or at a piece that touches a right connector, and the first complete
        /// chain found is removed.
        /// </summary>
        void FindCompleteRows()
        {
            for (int row = 0; row < RowPipes; row++)
            {
                Piece p = GetPieceFromList(0, row);
                // Each row's path is rebuilt on every search, so an earlier list stays intact if
                // it is still RemoveRow.
                rows[row] = new List<Piece>();
                if (p != null && p.Visible && p.bFinishedMoving && p.bFinishedRotating && !p.ToBeRemoved)
                {
                    // The left connector is not linked by FlagConnectedPieces, which only looks
                    // inside the grid, so contact with it is tested directly.
                    if (TestCollision(p, connectors[0][row]))
                    {
                        //found a connector
                        p.bConnectedToSource = true;
                        // The connector goes into p's first free slot, or overwrites slot 2 if
                        // both are full.
                        if (p.connectedPiece1 == null)
                            p.connectedPiece1 = connectors[0][row];
                        else
                            p.connectedPiece2 = connectors[0][row];

                        // The walk begins with the connector as the previous piece, so the first
                        // step moves to p's other link, deeper into the grid.
                        Piece prevPiece = null;
                        Piece nextPiece = connectors[0][row];
                        Piece currentPiece = p;
                        rows[row].Add(currentPiece);
                        while (true)
                        {
                            prevPiece = nextPiece;
                            nextPiece = currentPiece;
                            currentPiece = GetNextInRow(prevPiece, nextPiece);

                            if (currentPiece == null)
                                break;

                            currentPiece.bConnectedToSource = true;
                            rows[row].Add(currentPiece);
                            // The path can change rows through angled pieces, so the right
                            // connector checked is the one in the current piece's row, not the
                            // starting row.
                            if (TestCollision(currentPiece, connectors[1][currentPiece.rasterPosition.Y]))
                            {
                                //found both connectors
                                if (NoActionsTimer > 0)
                                {
                                    AudioManager.PlayCue("combo");

                                    ScoreDisplay.Combo();
                                    ComboRow = true;

                                    //upgrade pressure level
                                    ScoreDisplay.PlayerScore.CurrentPressureLevel = LevelManager.PlayerData.PressureLevel;
                                    // A combo lowers the pressure level by 3 and clamps it at 0: 5
                                    // becomes 2, and 2 becomes 0.
                                    LevelManager.PlayerData.PressureLevel -= 3;
                                    if (LevelManager.PlayerData.PressureLevel < 0)
                                        LevelManager.PlayerData.PressureLevel = 0;
                                    ScoreDisplay.PlayerScore.NextPressureLevel = LevelManager.PlayerData.PressureLevel;
                                    LevelManager.PlayerData.LevelPoints = 0;
                                    ScoreDisplay.PressureChange(false);
                                }
                                else if (Renderer.AlarmActive)
                                {
                                    AudioManager.PlayCue("combo");
                                    ScoreDisplay.EmergencyDrainage();
                                }
                                else 
                                {
                                    //if not combo then show beautiful text!
                                    ScoreDisplay.Gratulation(rows[row].Count);
                                }

                                // Only one chain is removed per search. The next search waits
                                // until this removal ends and the board settles again.
                                RemoveRowFromBoard(rows[row]);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the chain for removal and prepares the refill. For each removed cell it counts the
        /// pieces above it, and for each piece above it counts the removed cells below it. It then
        /// starts the glow and pauses the water.
        /// </summary>
        void RemoveRowFromBoard(List<Piece> row)
        {
            // The remove and unlock lists describe only the current chain.
            RemovePipeTransforms.Clear();
            RemovePipeInverseTransforms.Clear();
            RemoveAngleTransforms.Clear();
            RemoveAngleInverseTransforms.Clear();

            UnlockPipeTransforms.Clear();
            UnlockPipeInverseTransforms.Clear();
            UnlockAngleTransforms.Clear();
            UnlockAngleInverseTransforms.Clear();

            // Example for one column of 5 with rows 1 and 3 removed. Row 1 has 2 surviving pieces
            // above it and comes back at row 3; row 3 has 1 above and comes back at row 4. Row 2
            // drops 1 to row 1, and row 4 drops 2 to row 2.
            foreach (Piece p in row)
            {
                // A combo chain is worth double points per piece.
                if (ComboRow)
                    p.Points *= 2;
                p.ToBeRemoved = true;
                switch (p.PipeType)
                {
                    case EPipeType.Angle:
                        {
                            RemoveAngleTransforms.Add(p.World);
                            RemoveAngleInverseTransforms.Add(Matrix.Invert(p.World));
                            break;
                        }
                    case EPipeType.Pipe:
                        {
                            RemovePipeTransforms.Add(p.World);
                            RemovePipeInverseTransforms.Add(Matrix.Invert(p.World));
                            break;
                        }
                }

                //compute the next pieces to move down
                int piecesAboveThis = 0;
                int posx = p.rasterPosition.X;
                for (int i = p.rasterPosition.Y + 1; i < RowPipes; ++i)
                {
                    Piece p2 = GetPieceFromList(posx, i);
                    // This uses the chain list rather than ToBeRemoved, because later pieces of
                    // the chain are not flagged yet in this loop.
                    if (!row.Contains(p2))
                    {
                        piecesAboveThis++;
                        if (!piecesToMove.Contains(p2))
                            piecesToMove.Add(p2);
                    }
                }
                // The removed piece later comes back at its current row plus this count, which is
                // the top cell left free in its column.
                p.iPiecesAboveThis = piecesAboveThis;
            }

            // Combo doubling applies to this chain only.
            ComboRow = false;

            //compute for each moving piece how many to move down
            foreach (Piece p2 in piecesToMove)
            {
                if (p2 != null)
                {
                    int x = p2.rasterPosition.X;

                    int piecesNeedMoveDown = 0;
                    // This loop runs after the first loop has flagged every piece of the chain, so
                    // ToBeRemoved counts all removed cells below.
                    for (int i = 0; i < p2.rasterPosition.Y; ++i)
                    {
                        Piece p3 = GetPieceFromList(x, i);
                        if (p3.ToBeRemoved)
                            piecesNeedMoveDown++;
                    }
                    p2.iHowFar = piecesNeedMoveDown;
                }
            }

            // Update takes over from here: it removes one piece per interval, then drops and
            // refills once RemoveRowCounter reaches the count.
            RemoveRow = row;
            RemoveRowCounter = 0;

            // The removal interval is spread over the whole chain. With DefaultRemoveTime 1.0 and
            // 8 pieces, DefaultTime becomes 0.125.
            RemovePieceInRowTimer.DefaultTime = DefaultRemoveTime / row.Count;

            LevelManager.PauseWaterLevelIncrease = true;

            Renderer.GlowDirection = 1;
            AudioManager.PlayCue("row_connected");
            RemoveRowGlowTimer.RestartTimer();
        }

        /// <summary>
        /// Returns the link of curPiece that is not prevPiece. If prevPiece is neither link, it
        /// returns connectedPiece1.
        /// </summary>
        private Piece GetNextInRow(Piece prevPiece, Piece curPiece)
        {
            if (curPiece.connectedPiece1 == prevPiece)
                return curPiece.connectedPiece2;
            return curPiece.connectedPiece1;
        }

        /// <summary>
        /// Rebuilds every visible piece's two link slots from the four grid neighbours whose ends
        /// touch its own. Pieces still moving or rotating on either side are skipped, so chains
        /// form only between settled pieces.
        /// </summary>
        void FlagConnectedPieces()
        {
            foreach (Piece p in pipes)
            {
                if (p != null && p.Visible)
                {
                    // Links are cleared every frame, so a rotated or moved piece never keeps a
                    // stale link.
                    p.connectedPiece1 = null;
                    p.connectedPiece2 = null;

                    int x = p.rasterPosition.X;
                    int y = p.rasterPosition.Y;

                    //left right up down
                    neighbors[0].X = x - 1;
                    neighbors[0].Y = y;

                    neighbors[1].X = x + 1;
                    neighbors[1].Y = y;

                    neighbors[2].X = x;
                    neighbors[2].Y = y - 1;

                    neighbors[3].X = x;
                    neighbors[3].Y = y + 1;

                    // Neighbours are tried in the order left, right, down, up. Only the first two
                    // touching neighbours are kept, and any further match is ignored.
                    for (int i = 0; i < neighbors.Length; ++i)
                    {
                        int xx = neighbors[i].X;
                        int yy = neighbors[i].Y;

                        // Cells outside the grid are skipped. The connectors beyond the edges are
                        // handled in FindCompleteRows.
                        if (xx >= 0 && xx < ColPipes && yy >= 0 && yy < RowPipes)
                        {
                            Piece p2 = GetPieceFromList(xx, yy);
                            if(p2 != null && p!=null)
                              if(     p.bFinishedRotating && p.bFinishedMoving 
                                  &&  p2.bFinishedRotating && p2.bFinishedMoving)
                            {
                                if (TestCollision(p, p2))
                                {
                                    //find the empty attribute and set
                                    if (p.connectedPiece1 == null)
                                        p.connectedPiece1 = p2;
                                    else if (p.connectedPiece2 == null)
                                        p.connectedPiece2 = p2;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Two pieces touch when any end point of one, moved into world space by its World matrix,
        /// lies within 2 world units of any end point of the other. If either piece is null, they
        /// never touch.
        /// </summary>
        bool TestCollision(Piece o1, Piece o2)
        {
            if(o1 != null && o2 != null)
                for (int i = 0; i < o1.EndPositions.Count; ++i)
                {
                    for (int j = 0; j < o2.EndPositions.Count; ++j)
                    {
                        Vector3 o1End = Vector3.Transform(o1.EndPositions[i], o1.World);
                        Vector3 o2End = Vector3.Transform(o2.EndPositions[j], o2.World);

                        float ds_length = Vector3.Distance(o1End, o2End);

                        // The threshold is in world units and does not depend on BoardScale.
                        if (ds_length < 2f)
                            return true;
                    }
                }
            return false;
        }
    }

}
