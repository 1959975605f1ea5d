/*
 * Collects request parameters in one string-keyed dictionary and starts each instance with a fresh
 * GUID under request_id. Set encodes bools, flattens dictionaries into bracketed keys recursively
 * and tags other collections with a trailing [], so nested input ends up as flat key-value pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Lorderix.API
{
    public sealed class RequestParameter
    {
        public RequestParameter()
        {
            this.Parameter = new Dictionary<string, object>() {
                { "request_id", Guid.NewGuid().ToString() },
            };
        }

        public Dictionary<string, object> Parameter {
            get;
            private set;
        }

        /// <summary>
        /// Every branch ends in Dictionary.Add, so setting a key twice, including request_id,
        /// throws ArgumentException; a null value matches no type test and is stored as null.
        /// </summary>
        public void Set( string key, object value )
        {
            if ( value is bool ) {
                /*
                 * bool の値は、true を 1 文字の「1」に、false を null に変換する。
                 * Convert.ToString() だと true が "True" になってしまうため使わない。
                 */
                this.Parameter.Add( key, ( bool )( value ) ? "1" : null );
            } else {
                if ( value is string ) {
                    // ※String型はIEnumerableを継承しているため、先にここで判定しないと string も IEnumerable と判定される
                    this.Parameter.Add( key, value );
                } else if ( value is IDictionary ) {
                    // Dictionary ならば、
                    // key = key[ DictionaryKey ]
                    // value = DictionaryVal
                    // とする
                    foreach ( DictionaryEntry pair in value as IDictionary ) {
                        // 入れ子になることも想定して、再帰呼び出し
                        var child_key = key + "[" + Convert.ToString( pair.Key ) + "]";
                        // Nesting compounds the keys, e.g. Set("a", {b: {c: 1}}) stores a[b][c] =
                        // 1; an empty dictionary adds nothing.
                        this.Set( child_key, pair.Value );
                    }
                } else if ( value is IEnumerable ) {
                    // リストなので、
                    // key = key[] とする
                    if ( !key.EndsWith( "[]" ) ) {
                        key = key + "[]";
                    }
                    this.Parameter.Add( key, value );
                } else {
                    this.Parameter.Add( key, value );
                }
            }
        }
    }
}
