/*
 * Carries one chunk of a file in transfer: its bytes, start offset, total file length and an end
 * flag.
 */
using System;

namespace CommonNetCore.UTILS;

[Serializable]
public class FileBlock
{
    public FileBlock()
    {
        DataBlock = new byte[0];
        Offset = 0;
        IsEnd = false;
    }

    public byte[] DataBlock { get; set; }

    /// <summary>
    /// Reports zero rather than failing when DataBlock is null.
    /// </summary>
    public int BlockSize 
    {  get 
        { 
            if(DataBlock!=null)
            {
                return DataBlock.Length;
            }
            return 0;

        } 
    }
    public int Offset { get; set; }
    public int FileLength { get; set; }
    public bool IsEnd { get; set; }
}
