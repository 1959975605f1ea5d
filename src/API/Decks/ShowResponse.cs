/*
 * Reads one deck and its editing limits: the deck view, the maximum name size, the maximum deck
 * id, the slot count and the quest deck id, if any. AfterInitialize reads each entry by key; only
 * the quest deck id is optional, and it is turned into a nullable.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// @summary デッキ情報のレスポンス
  public class ShowResponse : ServerResponse {

    #region "ValueKey"
    /// <summary>
    /// サーバーから返却されるデータのキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// デッキ
      /// </summary>
      public const string ViewDeck = "view_deck";
      /// <summary>
      /// 最大の名前の大きさ
      /// </summary>
      public const string MaxNameSize = "max_name_size";
      /// <summary>
      /// 現在のクエストデッキID
      /// </summary>
      public const string CurrentQuestDeckId = "current_quest_deck_id";
      /// <summary>
      /// 最大のデッキID
      /// </summary>
      public const string MaxDeckId = "max_deck_id";
      /// <summary>
      /// スロット数
      /// </summary>
      public const string SlotCount = "slot_count";
    }
    #endregion

    #region "Server Response Member"
    /// @summary デッキ情報
    public ViewDeck ViewDeck {
      get;
      private set;
    }
    /// @summary 最大のデッキ名の大きさ
    public int MaxNameSize {
      get;
      private set;
    }
    /// @summary クエストで使っているデッキならそのID, なければnull
    public int? CurrentQuestDeckId {
      // Stays null unless AfterInitialize finds a positive id.
      get;
      private set;
    }
    /// @summary 最大のデッキID
    public int MaxDeckId {
      get;
      private set;
    }
    /// @summary スロット数
    public int SlotCount {
      get;
      private set;
    }
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.ViewDeck = Entity.ConvertTo<ViewDeck>(dictionary.GetValue(ValueKey.ViewDeck));
      this.MaxNameSize = dictionary.GetValue<int>(ValueKey.MaxNameSize);
      // Unlike the other reads, this one passes a default of 0. Any value of 0 or below leaves
      // CurrentQuestDeckId null, so 0 gives null and 4 gives 4.
      var currentQuestDeckId = dictionary.GetValue<int>(ValueKey.CurrentQuestDeckId, 0);
      if(currentQuestDeckId > 0) {
        this.CurrentQuestDeckId = currentQuestDeckId;
      }
      this.MaxDeckId = dictionary.GetValue<int>(ValueKey.MaxDeckId);
      this.SlotCount = dictionary.GetValue<int>(ValueKey.SlotCount);
    }
    #endregion
  }
}
