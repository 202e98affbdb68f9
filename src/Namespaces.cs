// Declares the namespaces the scripts name in using directives but take no type from.
namespace BeldaRia
{
    internal class BeldaRiaNamespace
    {
    }
}

namespace Noodle
{
    internal class NoodleNamespace
    {
    }
}

namespace DatabasePrototype
{
    internal class DatabasePrototypeNamespace
    {
    }
}
