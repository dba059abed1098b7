/*
 * Tracks per-piece tool state: the chosen tool, counters for four tools, five wrench directions
 * and a 2 second validity timer. Once the timer finishes, each Update clears the counter of the
 * current tool and sets the Alpha of piece.tool back to 1, or for the wrench resets every
 * direction to None.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Paipa {
    public class Tool {
        public ETools currentTool;   
        public int i_tool = 0;    
        public int Hammer = 0;
        public int Lube = 0;
        public int Cloth = 0;
        public int Wrench = 0;
        public Piece piece;

        public EDirection[] directions = new EDirection[5];
        public EDirection prev_dir = EDirection.None;
        /// <summary>
        /// Ticked in Update; its finish triggers the resets there.
        /// </summary>
        public Timer validTimer = new Timer(2.0f);
        public float Alpha = 1.0f;
        public Dictionary<ETools, string> Names = new Dictionary<ETools, string>();

        public Tool(Piece piece) {
            this.piece = piece;
            Names[ETools.Hammer] = "Hammer";
            Names[ETools.Lube] = "Lube";
            Names[ETools.Wrench] = "Wrench";
            Names[ETools.Cloth] = "Cloth";
        }

        public string Name {
            // Throws KeyNotFoundException if currentTool is not one of the four mapped tools.
            get { return Names[currentTool]; }
        }

        public void Update(GameTime gameTime) {
            validTimer.Update(gameTime);

            if (validTimer.HasFinished()) {
                switch (currentTool) {
                    case ETools.Lube:
                        Lube = 0;
                        piece.tool.Alpha = 1f;
                        break;
                    case ETools.Hammer:
                        Hammer = 0;
                        piece.tool.Alpha = 1f;
                        break;
                    case ETools.Cloth:
                        Cloth = 0;
                        piece.tool.Alpha = 1f;
                        break;
                    case ETools.Wrench:
                        // The wrench case leaves the Wrench counter and Alpha unchanged.
                        for (int i = 0; i < directions.Length; i++) {
                            directions[i] = EDirection.None;
                        }
                        break;
                }
            }
        }
    }
}
