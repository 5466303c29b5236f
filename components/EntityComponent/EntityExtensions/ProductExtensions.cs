using System.Reflection;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// The product name and version written into an export header, taken from this assembly's
    /// attributes.
    /// </summary>
    public static class ProductExtensions
    {
        public static string GetProductName()
        {
            Assembly assembly = typeof(ProductExtensions).Assembly;
            AssemblyProductAttribute product = assembly.GetCustomAttribute<AssemblyProductAttribute>();
            return product != null ? product.Product : assembly.GetName().Name;
        }

        public static string GetProductVersion()
        {
            return typeof(ProductExtensions).Assembly.GetName().Version.ToString();
        }
    }
}
