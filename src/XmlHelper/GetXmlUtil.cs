/*
 * Builds entities from XML by reflection. LoadEntities selects the child elements named by the top
 * element's childTag attribute, orders them by their integer id attribute, and passes each one to
 * LoadEntity. LoadEntity creates an object from the supplied factory and, for each child element,
 * capitalises the first letter of its name and sets the matching property. IList<int> properties
 * are filled from nested children, enums are parsed by name, and other values go through
 * Convert.ChangeType. Elements marked isForeignKey are skipped.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.XmlHelper
{
    public class GetXmlUtil
    {
        public TInterface LoadEntity<TISAPIInterface, TInterface>(XElement topElement, Func<TISAPIInterface> newItem)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
        {
            // The UI culture's number format is used only for id ordering and list values.
            // Convert.ChangeType below uses the thread's current culture instead.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
            TISAPIInterface newTrans = newItem();

            foreach (var element in topElement.Elements())
            {
                string lcPropertyName = element.Name.ToString();
                
                bool isForeignKeyField = false;
                string childTag = null;
                var attribute = element.Attribute("isForeignKey");
                if (attribute != null)
                    isForeignKeyField = bool.Parse(attribute.Value);

                var childTagAttribute = element.Attribute("childTag");
                if (childTagAttribute != null)
                    childTag = childTagAttribute.Value;

                // Foreign-key elements are ignored entirely, so their values never reach the
                // entity.
                if (isForeignKeyField == false && string.IsNullOrEmpty(lcPropertyName) == false)
                {
                    if (lcPropertyName.Length == 1)
                    {
                        // The first letter is upper-cased with the invariant culture, so "id" becomes
                        // "Id".
                        lcPropertyName = lcPropertyName.ToUpper(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Only the first character changes, so "orderId" becomes "OrderId" and the
                        // rest of the name is kept as written.
                        lcPropertyName = lcPropertyName[0].ToString().ToUpper(CultureInfo.InvariantCulture) + lcPropertyName.Substring(1);
                    }

                    var p = typeof (TISAPIInterface).GetProperty2(lcPropertyName);

                    // An element with no matching property is skipped silently.
                    if (p != null)
                    {
                        // A list is filled only when the property is IList<int> and the element
                        // names a childTag. Values are added to the list the getter returns, so
                        // the factory must give a non-null list.
                        if ((p.PropertyType == typeof(IList<int>)) && string.IsNullOrEmpty(childTag) == false)
                        {
                            var children = element.Elements(element.Attribute("childTag").Value)
                                .OrderBy(chidId => int.Parse(chidId.Attribute("id").Value, currentCulture.NumberFormat));
                            
                            var listProperty = (IList<int>)p.GetValue(newTrans, null);
                            foreach (var child in children)
                            {
                                listProperty.Add(int.Parse(child.Value, currentCulture.NumberFormat));
                            }

                            // Skips the scalar assignment below, because the list has already been
                            // filled in place.
                            continue;
                        }
                        

                        if (p.PropertyType.IsEnum)
                        {
                            // Enum.Parse accepts a member name or a numeric string and is
                            // case-sensitive.
                            p.SetValue(newTrans, Enum.Parse(p.PropertyType, element.Value), null);
                        }
                        else
                        {
                            p.SetValue(newTrans, Convert.ChangeType(element.Value, p.PropertyType), null);
                        }
                    }
                }
            }

            // The cast always succeeds because TISAPIInterface is constrained to derive from
            // TInterface.
            return (TInterface)newTrans;
        }

        public IEnumerable<TInterface> LoadEntities<TISAPIInterface, TInterface>(XElement topElement, Func<TISAPIInterface> newItem)
            where TISAPIInterface : class, TInterface
            where TInterface : class, IAggregateRoot
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

            string childTag = null;
            var items = new List<TInterface>();
            // A missing top element gives an empty list.
            if (topElement == null)
                return items;

            if (topElement.Attribute("childTag") != null)
            {
                childTag = topElement.Attribute("childTag").Value;
            }

            // Without a childTag attribute, no lines are read, even if child elements exist.
            if (string.IsNullOrEmpty(childTag) == false)
            {
                // Each line must carry an integer id attribute, because the ordering parses it.
                var lines = topElement.Elements(childTag)
                    .OrderBy(itemId => int.Parse(itemId.Attribute("id").Value, currentCulture.NumberFormat));
                

                foreach (var element in lines)
                {
                    // The factory is called once for each line, so each line gets its own object.
                    TInterface newLine = LoadEntity<TISAPIInterface, TInterface>(element, newItem);
                  
                    items.Add(newLine);
                }
            }

            return items;
        }
    }
}
