/*
 * Remembers, per community and per chat room, the order number of the last response read. Each is
 * stored as an int preference whose key is a fixed prefix followed by the id.
 */
using GameKit;

namespace Lorderix
{
    public sealed class LastReadTalkResponseOrderNum : SingletonInstance<LastReadTalkResponseOrderNum>
    {
        public int GetCommunityOrderNum(int communityId)
        {
            // Returns 0 for a community with no stored value. For example, community 7 is stored
            // under the community prefix followed by "7".
            return PrefUtil.GetInt(ValueKey.LastReadCommunityOrderNum + communityId.ToString() , 0);
        }
        
        public void SetCommunityOrderNum(int communityId , int orderNum)
        {
            PrefUtil.SetInt( ValueKey.LastReadCommunityOrderNum + communityId.ToString() , orderNum );
        }
        
        public int GetChatOrderNum(string chatRoomId)
        {
            // The chat room id string is appended to the prefix exactly as given.
            return PrefUtil.GetInt(ValueKey.LastReadChatOrderNum + chatRoomId, 0);
        }
        
        public void SetChatOrderNum(string chatRoomId, int orderNum)
        {
            PrefUtil.SetInt(ValueKey.LastReadChatOrderNum + chatRoomId, orderNum);
        }
        
        private static class ValueKey
        {
            public const string LastReadCommunityOrderNum = "talk/last_read_community_order_num/";
            public const string LastReadChatOrderNum = "talk/last_read_chat_order_num/";
        }
    }
}
