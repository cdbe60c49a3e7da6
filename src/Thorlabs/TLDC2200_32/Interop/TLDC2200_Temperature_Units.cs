/*
 * Holds three distinct integer temperature-unit codes, numbered 0 to 2.
 */
namespace Thorlabs.TLDC2200_32.Interop
{
    
    
    public class TLDC2200_Temperature_Units
    {
        
        public const int TempunitCel = 0;
        
        public const int TempunitFar = 1;
        
        public const int TempunitKel = 2;
    }
}
