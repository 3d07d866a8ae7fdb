// Stands in for the Prime31 plugins' namespace, which src/Inventory.cs names in a using directive
// and calls nothing from. Plain stand-in: an empty namespace.
namespace Prime31
{
}
