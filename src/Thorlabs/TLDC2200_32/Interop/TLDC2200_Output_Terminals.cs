/*
 * Output terminal numbers: 1 for the 10 A terminal, 2 for 2 A.
 */
namespace Thorlabs.TLDC2200_32.Interop
{
    public class TLDC2200_Output_Terminals
    {
        public const ushort OutputTerminal10a = 1;
        public const ushort OutputTerminal2a = 2;
    }
}
