using System;
using System.Collections;
using Wondermarket;
namespace Muneris.VirtualStore
{
    /// <summary>
    /// Holds product fields unpacked on the Unity side; only ObjectId ties it to a native object.
    /// Properties are set once in the constructor and have private setters.
    /// </summary>
    public class Product : BridgedObject
    {
        /// <summary>
        /// Values are stored as given, with no null checks. Cargo is kept by reference, so later
        /// changes to the caller's table show through.
        /// </summary>
        public Product(Uri image, String productId , String name, String description, Hashtable cargo, ProductType productType, String objectId) 
            : base(objectId)
        {
            Image = image;
            ProductId = productId;
            Name = name;
            Description = description;
            Cargo = cargo;
            ProductType = productType;
        }

        /// <summary>
        /// Gets the URI to the product image.
        /// </summary>
        /// <value>The URI to the product image.</value>
        public Uri Image {get; private set;}

        /// <summary>
        /// Gets the product id.
        /// </summary>
        /// <value>The product id.</value>
        public String ProductId {get; private set;}

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public String Name {get; private set;}

        /// <summary>
        /// Gets the description of the product.
        /// </summary>
        /// <value>The description of the product.</value>
        public String Description {get; private set;}

        /// <summary>
        /// Gets the cargo for the product.
        /// </summary>
        /// <value>The cargo for the product.</value>
        public Hashtable Cargo {get; private set;}

        /// <summary>
        /// Gets the type of the product.
        /// </summary>
        /// <value>The type of the product.</value>
        public ProductType ProductType {get; private set;}

        /// <seealso cref="object"/>
        public override String ToString()
        {
            // ObjectId comes from the base class. Null fields are formatted as empty text.
            return string.Format("[Product: Image={0}, ProductId={1}, Name={2}, Description={3}, Cargo={4}, ProductType={5}, ObjectId={6}]", Image, ProductId, Name, Description, Cargo, ProductType, ObjectId);
        }
    }
}
