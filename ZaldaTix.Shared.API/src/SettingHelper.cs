using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Configuration;

namespace ZaldaTix.Shared.API
{

    
    /// <summary>
    /// Writes the public properties of a settings object into appsettings.json and, when an
    /// environment name is given, into the matching environment file too, matching JSON keys to
    /// property names.
    /// </summary>
    public static class SettingHelper
    {
        /// <summary>
        /// This method will update the existing appsettings.json file but add/update the specified apps setting values
        /// </summary>
        /// <param name="value">Apps settings key - value</param>
        /// <param name="environmentName">Map environment setting. If not supplied use only appsettings.json</param>
        /// <exception cref="Exception"></exception>
        public static void AddOrUpdateAppSetting<T>(T value, string environmentName = null)
        {
            try
            {
                // Get settings json files
                var jsonFilesSettings = new List<string>() { "appsettings.json" };
                // Null and empty both mean only the base file is touched.
                if (environmentName != null && environmentName != string.Empty)
                    jsonFilesSettings.Add($"appsettings.{environmentName}.json");

                foreach (var jsonFile in jsonFilesSettings)
                {

                    // Files are resolved against the current working directory, so the call must
                    // run where the settings files live.
                    string filePath = Path.Combine(Directory.GetCurrentDirectory(), jsonFile);
                    // Each file is read, changed and written back in turn; a failure partway
                    // through leaves earlier files already rewritten.
                    dynamic jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(filePath));

                    SetValueRecursively(jsonObj, value);

                    // Write json for next merge with different setting file
                    string output = JsonConvert.SerializeObject(jsonObj, Formatting.Indented);
                    // Rewriting the whole file replaces its original formatting with indented
                    // output.
                    File.WriteAllText(filePath, output);

                }

            }
            catch (Exception ex)
            {
                // Every failure, including a missing file or bad JSON, is rethrown as a plain
                // Exception whose message carries the inner message.
                throw new Exception("Error writing app settings" + " | " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Modify container object and add value object in container type
        /// </summary>
        /// <typeparam name="T">Type of container</typeparam>
        /// <param name="jsonObj">Json object</param>
        /// <param name="value">Element Container</param>
        private static void SetValueRecursively<T>(dynamic jsonObj, T value)
        {
            // remember to use BindingFlags.DeclaredOnly if you are inheriting
            // PropertyInfo class has GetValue() with a index, so it will not clash
            foreach (var propertyInfo in value.GetType().GetProperties())
            {
                // Identified property in class
                var propertyValue = propertyInfo.GetValue(value);

                // Values of these types (and any other value type, such as a nullable number,
                // an enum or a date) are written as leaves; every other property type is
                // treated as a nested object and recursed into.
                if (
                        // Property type is primitive (bool, decimal, string, int double)
                        propertyInfo.PropertyType.IsPrimitive
                        ||
                        propertyInfo.PropertyType == typeof(Boolean)
                        ||
                        propertyInfo.PropertyType == typeof(string)
                        ||
                        propertyInfo.PropertyType == typeof(decimal)
                        ||
                        propertyInfo.PropertyType == typeof(Guid)
                        ||
                        propertyInfo.PropertyType == typeof(Guid?)
                        ||
                        propertyInfo.PropertyType.IsValueType
                    )
                {
                    // ignore null values
                    if (propertyValue != null)
                    {
                        // Assigning .Value on a missing key fails at runtime, so the catch below
                        // creates the key instead.
                        try
                        {
                            // This case update field value with new value
                            if (propertyValue != null && propertyValue is Boolean)
                            {
                                // Booleans keep their JSON type; all other leaves become strings,
                                // so 5 is stored as "5".
                                jsonObj[propertyInfo.Name].Value = propertyValue;
                            }
                            else
                            {
                                // Always use string for new value
                                jsonObj[propertyInfo.Name].Value = propertyValue.ToString();
                            }

                        }
                        catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                        {
                            // This case creates new field name and initial with property value
                            jsonObj[propertyInfo.Name] = new JValue(propertyValue);
                        }
                    }

                }
                else
                {

                    // A missing key reads as null and gets an empty object before the recursion
                    // fills it.
                    try
                    {
                        // This test is empty property like T tableGridStagingArea
                        // => {"tableGridStagingArea": {}} => must change to => "tableGridStagingArea": {"dispatchOrderParameters": [ {"value1"}]}

                        // Get empty property name
                        var fieldName = propertyInfo.Name;

                        if (jsonObj[fieldName] == null)
                        {

                            // This case creates an empty object for the missing field
                            jsonObj[fieldName] = new JObject();
                        }

                    }
                    catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                    {
                        // This case update field value with new value
                        jsonObj[propertyInfo.Name] = new JObject(new JProperty(propertyInfo.Name, Array.Empty<object>()));
                    }

                    // A null nested value leaves the existing or newly created object unchanged.
                    if (propertyValue != null)
                        SetValueRecursively(jsonObj[propertyInfo.Name], propertyValue);
                }
            }
        }


    }

   
}
