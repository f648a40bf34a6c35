public enum PatchPieceOPResult
{
    NONE,
    ING,
    SUCCESS,
    DOWNLOAD_FAIL,
    MD5_FAIL,
    DECOMPRESS_FAIL
}
