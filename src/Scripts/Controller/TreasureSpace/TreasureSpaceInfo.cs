/// <summary>
/// Holds one treasure-space slot read from a message in one of two layouts: InitWithBm for regular
/// slots and InitPieceWithBm for piece slots, which also read the type, piece rabbit id and ap.
/// Both read the remaining fields only when unlocked, so a locked slot keeps its earlier values.
/// GetTypeOrPieceRabbitId prefers a non-zero piece rabbit id over the type.
/// </summary>
public class TreasureSpaceInfo {
	public TreasureSpaceType tsType;
	public int doubleType;
	public bool isUnlock;
	public bool isEffectPlayed;
	public int remainCount;
	public int rabbitId;
	public int coreId;
	public int lastRabbitId;
	public int lastCoreId;
	public float scoreFactor;
	public float extraFactor;
	public int bestScore; // 最好成绩
	public int sysId;

	// 碎片的兔子才有的属性.如果等于0 则表示没有兔子.
	public int pieceRabbitId;
	public int ap;

	public void InitWithBm (ByteMessage bm) {
		sysId = bm.readShort ();
		isUnlock = bm.readBool ();
		doubleType = bm.readByte ();

		if (isUnlock) {
			isEffectPlayed = bm.readBool ();
			remainCount = bm.readInt ();
			rabbitId = bm.readInt ();
			coreId = bm.readInt ();
			lastRabbitId = bm.readInt ();
			lastCoreId = bm.readInt ();
			scoreFactor = bm.readFloat ();
			extraFactor = bm.readFloat ();
			bestScore = bm.readInt ();
		}
	}
	
	public void InitPieceWithBm (ByteMessage bm) {
		sysId = bm.readShort ();
		pieceRabbitId = bm.readInt();
		tsType = (TreasureSpaceType)bm.readInt ();
		isUnlock = bm.readBool ();
		if (isUnlock) {
			isEffectPlayed = bm.readBool ();
			// Here doubleType arrives as a bool and is stored as 1 or 0.
			doubleType = bm.readBool () ? 1 : 0;
			ap = bm.readInt ();
			rabbitId = bm.readInt ();
			coreId = bm.readInt ();
			lastRabbitId = bm.readInt ();
			lastCoreId = bm.readInt ();
			scoreFactor = bm.readFloat ();
			extraFactor = bm.readFloat ();
			bestScore = bm.readInt ();
		}
	}
	
	public int GetTypeOrPieceRabbitId () {
		if (pieceRabbitId != 0) {
			return pieceRabbitId;
		}
		return (int)tsType;
	}
}
