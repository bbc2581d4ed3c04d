namespace Muneris.VirtualStore
{
    /// <summary>
    /// Represents a container object for each product and its quantity.
    /// </summary>
    public class ProductPackageBundle
    {
        /// <summary>
        /// Quantity is nullable and stored as given. A null quantity prints as empty text in
        /// ToString.
        /// </summary>
        public ProductPackageBundle(Product product, int? quantity)
        {
            Product = product;
            Quantity = quantity;
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <value>The product.</value>
        public Product Product { get; private set; }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public int? Quantity { get; private set; }

        /// <seealso cref="object"/>
        public override string ToString()
        {
            return string.Format("[ProductPackageBundle: Product={0}, Quantity={1}]", Product, Quantity);
        }
    } 
}
