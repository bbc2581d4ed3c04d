using System;
using System.Collections.Generic;
using System.Collections;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// A class to retrieving product packages by query.
    /// </summary>
    public class ProductPackageQuery
    {

        /// <summary>
        /// Both lists keep insertion order and hold no duplicates when filled through the builder
        /// methods. The fields are readonly, but the getters return these live lists.
        /// </summary>
        private readonly List<String> sections = new List<String>();
        private readonly List<String> packageIds = new List<String>();

        /// <summary>
        /// Sets the section query.
        /// </summary>
        /// <returns>The sections to search</returns>
        /// <param name="secs">Sections</param>
        public ProductPackageQuery Sections(params String[] secs) {
            // Repeats within one call or across calls are skipped. For example, Sections("a", "a")
            // followed by Sections("a") leaves a single "a".
            foreach (var sec in secs) {
                if (!sections.Contains(sec)) {
                    sections.Add(sec);
                }
            }
            // Returning this allows chaining, as in new
            // ProductPackageQuery().Sections("s").PackageIds("p").
            return this;
        }

        /// <summary>
        /// Sets the package identifiers query.
        /// </summary>
        /// <returns>The package identifiers.</returns>
        /// <param name="packageId">Package i ds.</param>
        public ProductPackageQuery PackageIds(params String[] packageId) {
            foreach (var aPackageId in packageId) {
                if (!packageIds.Contains(aPackageId)) {
                    packageIds.Add(aPackageId);
                }
            }
            return this;
        }

        /// <summary>
        /// Converts the query hastable.
        /// </summary>
        /// <returns>The hastable.</returns>
        public Hashtable ToHastable() {
            // The result is always {"query": {"sections": [...], "packageIds": [...]}}. Both keys
            // are present, with empty arrays when nothing was set.
            var query = new Hashtable();
            // These locals shadow the fields. "this." refers to the fields below.
            var sections = new ArrayList();
            var packageIds = new ArrayList();
            foreach (var aSection in this.sections) {
                sections.Add(aSection);
            }
            foreach (var aPackageId in this.packageIds) {
                packageIds.Add(aPackageId);
            }
            query["sections"] = sections; 
            query["packageIds"] = packageIds; 
            var hashTable = new Hashtable();
            hashTable["query"] = query;
            return hashTable;
        }

        /// <summary>
        /// Gets the sections.
        /// </summary>
        /// <returns>The sections.</returns>
        public List<string> GetSections()
        {
            // This is the live list, so adding to it directly bypasses the duplicate check.
            return sections;
        }

        /// <summary>
        /// Gets the package ids.
        /// </summary>
        /// <returns>The package ids.</returns>
        public List<string> GetPackageIds()
        {
            return packageIds;
        }

        /// <seealso cref="object"/>
        public override string ToString()
        {
            // Entries are joined with spaces, so sections "a" and "b" print as "a b".
            return string.Format("[ProductPackageQuery Sections = {0}, PackageIds = {1}]", string.Join(" ", sections.ToArray()), string.Join(" ", packageIds.ToArray()));
        }
    }
}
