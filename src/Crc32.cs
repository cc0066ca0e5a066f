/*
 * Computes the standard CRC-32 of a string's UTF-8 bytes. The 256-entry table is built once, one
 * byte per entry across 8 shifts, and each input byte then costs one table lookup; the register
 * starts at all ones and is inverted at the end.
 */
using System.Text;

/// <summary>
/// CRC-32（IEEE 802.3，多项式 0xEDB88320）
/// </summary>
public static class Crc32
{
    static readonly uint[] Table = CreateTable();

    static uint[] CreateTable()
    {
        uint[] table = new uint[256];
        for (uint i = 0; i < 256; i++)
        {
            uint c = i;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            table[i] = c;
        }
        return table;
    }

    public static uint GetCrc32(string str)
    {
        uint crc = 0xFFFFFFFFu;
        foreach (byte b in Encoding.UTF8.GetBytes(str))
        {
            // The low byte of the register, XORed with the input byte, picks the table entry; the
            // register shifts right 8 bits and is folded into that entry.
            crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFFu;
    }
}
