/*
 * Exposes the product's information through a read-only Info property.
 */
using Dalvovo.Application.Managers.Session;
using UnityEngine;

namespace Dalvovo.Application.Managers.Product
{
    public interface IProductManager
    {
        public ProductInfo Info { get; }
    }
}
