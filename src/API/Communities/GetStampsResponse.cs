/*
 * Reads the stamp list from the reply's "stamps" entry and converts it into Stamp objects through
 * Entity.ConvertToList. AfterInitialize fills Stamps, the only property.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// <summary>
  /// スタンプ一覧のレスポンス
  /// </summary>
  public sealed class GetStampsResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string Stamps = "stamps";
    }

    /// <summary>
    /// スタンプ一覧
    /// </summary>
    /// <value>スタンプ一覧</value>
    public List<Stamp> Stamps { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Stamps = Entity.ConvertToList<Stamp>(dictionary.GetValue(GetStampsResponse.ValueKey.Stamps));
    }
  }
}
