/*
 * Turns a string-keyed dictionary into a Result whose IsValid is true only when the purchaseState
 * entry equals "0".
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace EltaRen
{
    public class Converter
    {
        public Result GetResult(Dictionary<string, string> data)
        {
            bool isValid = false;
            foreach (var item in data)
            {
                // Matching is exact and case-sensitive, so a missing key, an empty dictionary or
                // any other value leaves IsValid false.
                if (item.Key == "purchaseState" && item.Value == "0")
                {
                    isValid = true;
                }
            }
            var result = new Result();
            result.IsValid = isValid;
            return result;
        }

    }
    public class Result
    {
        public bool IsValid { get; set; }
    }
}
