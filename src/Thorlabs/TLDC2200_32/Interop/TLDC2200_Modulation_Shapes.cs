/*
 * Integer codes for the sine, square and triangle internal modulation shapes.
 */
namespace Thorlabs.TLDC2200_32.Interop
{
    public class TLDC2200_Modulation_Shapes
    {
        public const int InternalModulationShapeSine = 1;
        public const int InternalModulationShapeSquare = 2;
        public const int InternalModulationShapeTriangle = 3;
    }
}
