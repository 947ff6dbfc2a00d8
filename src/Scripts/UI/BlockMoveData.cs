using UnityEngine;

//One block's slide in a move, handed to BlockManager's move coroutine.
public class BlockMoveData {
   public Block tower;
   public TransformData<Vector3> trasformData;
   public Vector2 destCoord;
   public bool selfDestory;
   public int mergeValue;
   public bool mergeWithZombie;
}
