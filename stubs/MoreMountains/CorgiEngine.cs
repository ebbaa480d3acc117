// Placeholder of the MoreMountains.CorgiEngine namespace, there only for a script's using line (see README).
namespace MoreMountains.CorgiEngine
{
}
