/*
 * Two projection video kinds, Combat at 0 and Coco at 1.
 */
namespace Fensabex
{
    public enum ProjectionVideoType
    {
        Combat = 0,
        Coco = 1,
    }
}
