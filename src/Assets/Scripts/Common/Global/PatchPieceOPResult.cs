public enum PatchPieceOPResult
{
    NONE,
    // LoginScene.DoPatchPiece waits while a piece is ING and nothing marks one so: a piece without a result is under way.
    ING = NONE,
    SUCCESS,
    DOWNLOAD_FAIL,
    MD5_FAIL,
    DECOMPRESS_FAIL
}
