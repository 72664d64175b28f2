using System;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.Managers.Product
{
    /// <summary>
    /// Loads the product description when it is created, so Info is ready for whoever resolves
    /// it. A missing or malformed file leaves the defaults.
    /// </summary>
    public class ProductManager : IProductManager
    {
        private const string _PATH = "/configuration/application/ProductInfo.xml";

        public ProductInfo Info { get; }

        public ProductManager()
        {
            try
            {
                Info = XMLUtils.ParseMessageFromFile<ProductInfo>(UnityEngine.Application.dataPath + _PATH);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load product file: " + e.Message);
                Info = new ProductInfo();
            }
        }
    }
}
