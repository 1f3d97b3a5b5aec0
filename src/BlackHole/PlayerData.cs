/*
 * Plain holder of a level number and a current experience value.
 */
using UnityEngine;
namespace BlackHole
{
    public class PlayerData
    {
        public int Level;
        public int CurExp;
    }
}
