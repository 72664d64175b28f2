using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Architecture.Configuration;
using UnityEngine;

namespace Dalvovo.Application.Managers.Product
{
    /// <summary>
    /// Exposes the product description of the running build.
    /// </summary>
    public interface IProductManager
    {
        public ProductInfo Info { get; }
    }
}
