/*
 * Level object whose editor setup ignores the given sizes and prepares its structure with null.
 */
using ni.game.based;
using ni.game.logic;
using UnityEngine;
using ni.debug;
using ni.game.bootmanager;

namespace hermes
{
    public class HermesLevelObject : LevelObject
    {
        public override void prepareForEditor(int xSize, int ySize)
        {
            prepareStructure(null);
        }
    }
}
