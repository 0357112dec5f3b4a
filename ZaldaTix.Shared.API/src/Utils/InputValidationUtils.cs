/*
 * Rejects names that clash, ignoring case under the invariant culture, either within a batch being
 * saved or with names already stored under other ids. A clash throws a validation
 * HttpResponseException whose extra value names the offending text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Utils
{

    public static class InputValidationUtils
    {
        // method to check for duplicated name in the same collection
        public static void ValidateStringDuplications(IEnumerable<Tuple<Guid, string>> references, string checkName, string errorMessage)
        {
            // With Guid.Empty as the id, any stored name equal to checkName counts as a clash
            // unless its stored id is also empty.
            ValidateStringDuplications(references, new List<Tuple<Guid, string>>() { new Tuple<Guid, string>(Guid.Empty, checkName) }, errorMessage);
        }
        // method to check for duplicated name in the same collection
        public static void ValidateStringDuplications(IEnumerable<Tuple<Guid, string>> references, Guid checkId, string checkName, string errorMessage)
        {
            ValidateStringDuplications(references, new List<Tuple<Guid, string>>() { new Tuple<Guid, string>(checkId, checkName) }, errorMessage);
        }

        public static void ValidateStringDuplications(IEnumerable<Tuple<Guid, string>> references, IEnumerable<Tuple<Guid, string>> checkLists, string errorMessage)
        {
            HashSet<String> checkedNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

            // First pass: a batch holding "Soup" and "SOUP" fails on the second entry.
            foreach (var tp in checkLists)
            {
                if (checkedNames.Contains(tp.Item2))
                {
                    throw new HttpResponseException(ErrorType.Validation, errorMessage, new { Reference = tp.Item2 });
                }
                checkedNames.Add(tp.Item2);
            }
            // ToDictionary throws ArgumentException if references already hold two names that are
            // equal ignoring case.
            var referencesDic = references.ToDictionary(d => d.Item2, d => d.Item1, StringComparer.InvariantCultureIgnoreCase);
            // Second pass: with stored (A, "Soup"), checking (A, "soup") passes as the same
            // record, while (B, "SOUP") throws.
            foreach (var tp in checkLists)
            {
                // if the name is really exists in the past but it is not this record => mean is duplicated
                if (referencesDic.ContainsKey(tp.Item2) && tp.Item1 != referencesDic[tp.Item2])
                {
                    throw new HttpResponseException(ErrorType.Validation, errorMessage, new { Reference = tp.Item2 });
                }
            }
        }
    }

}
