/*
 * Lazily creates and caches one ResourceManager for this assembly's Cynovia.Properties.Resources
 * resources on first access.
 */
namespace Cynovia.Properties
{
    using System.Resources;

    internal partial class Resources
    {
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Cynovia.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
