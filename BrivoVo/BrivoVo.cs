/*
 * Loads an XML settings file once when constructed and fills a new instance of a caller-chosen
 * type from one named section by reflection. GetSection finds the single Settings/Section element
 * whose name attribute matches. For each child element it reads the name and value attributes,
 * finds the public property with that name, converts the value text with that property type's
 * TypeDescriptor converter, and assigns it. A missing or duplicate section, an unknown property or
 * a blank attribute each throws instead of being skipped.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Brarovo.Front.Api.BrivoVo.Exceptions;

namespace Brarovo.Front.Api.BrivoVo
{
    public class BrivoVo: IBrivoVo 
    {
        /// <summary>
        /// Parsed in the constructor and only read afterwards, so later edits to the file are not
        /// seen by this instance.
        /// </summary>
        private readonly XDocument _settingsTree;

        public BrivoVo(string pathToXml)
        {
            if (String.IsNullOrWhiteSpace(pathToXml))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(pathToXml));
            }

            // The whole file is read and parsed here, so a missing or malformed file makes
            // construction fail.
            _settingsTree = XDocument.Load(pathToXml);
        }

        /// <summary>
        /// Возвращает секцию с настройками из конфигурационного файла
        /// </summary>
        /// <typeparam name="T">Тип, создаваемый на основе секции с настройками</typeparam>
        /// <param name="sectionName">Название секции в конфигурационном файле</param>
        public T GetSection<T>(string sectionName) where T : new()
        {
            if (string.IsNullOrWhiteSpace(sectionName))
            {
                throw new ArgumentNullException(nameof(sectionName));
            }

            var section = GetSectionElements(sectionName);

            var resultSection = new T();

            // Child element names are not checked. For example, a child with name "Port" and value
            // "8080" sets an int Port property to 8080.
            foreach (var element in section.Elements())
            {
                var propertyName = GetAttributeValue(element: element, nameAttributeKey: "name");

                // The property name lookup is case-sensitive.
                var property = typeof(T).GetProperty(propertyName);

                if (property == null)
                {
                    throw new InvalidParameter(propertyName);
                }

                var converter = TypeDescriptor.GetConverter(property.PropertyType);

                var elementValue = GetAttributeValue(element: element, nameAttributeKey: "value");

                // Invariant culture keeps parsing independent of machine culture, so "1.5" means
                // one and a half everywhere. Text the converter cannot parse throws here.
                var value = converter.ConvertFromInvariantString(elementValue);

                // Properties not named in the section keep their values from new T(), and a
                // repeated name is overwritten by its later element.
                property.SetValue(resultSection, value);
            }

            return resultSection;
        }

        private string GetAttributeValue(XElement element, string nameAttributeKey)
        {
            var value = element.Attribute(XName.Get(nameAttributeKey))?.Value;
      
            if (value is null || string.IsNullOrWhiteSpace(value))
            {
                throw new InvalidElementAttribute(nameAttributeKey, element.ToString());
            }

            return value;
        }

        private XElement GetSectionElements(string sectionName)
        {
            if (string.IsNullOrWhiteSpace(sectionName))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(sectionName));
            }

            // If the root is not Settings, the null-conditional leaves sections null and the
            // not-found error below is thrown.
            var sections = _settingsTree.Element("Settings")?
                                        .Elements("Section")
                                        .Where(x => x.Attribute("name")?.Value == sectionName)
                                        .ToList();

            if (sections == null || !sections.Any())
            {
                throw new ArgumentException($"Section with the name '{sectionName}' was not found.");
            }

            if (sections.Count > 1)
            {
                throw new ArgumentException($"More than one section with the name '{sectionName}' was found.");
            }
            
            return sections.Single();
        }
    }
}
