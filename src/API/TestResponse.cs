/*
 * Test response that reads a single string parameter.
 */
using System;
using System.Collections.Generic;

namespace Lorderix.API
{
    public class TestResponse : ServerResponse
    {
        private class ValueKey
        {
            public static readonly string TestParam = "test_param";
        }

        public TestResponse() : base() { }

        public string TestParam { get; set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // This uses the dictionary indexer rather than GetValue, so a missing "test_param" key
            // throws KeyNotFoundException.
            TestParam = Convert.ToString(dictionary[ValueKey.TestParam]);
        }
    }
}
