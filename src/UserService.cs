/*
 * Holds the signed-in user, credit and maximum stamina as a singleton, and notifies OnReceiveUser
 * on every User assignment.
 */
using GameKit;

namespace Lorderix
{
	/// <summary>
	/// ユーザ情報管理クラス
	/// サインアップ後のお礼挨拶画面からコンテンツ画面に遷移した後に、
	/// ユーザー情報を使うためのクラス
	/// </summary>
	public class UserService : SingletonInstance<UserService>
	{
        public delegate void UserDelegate(User user);
        
        public UserDelegate OnReceiveUser;
        
        private User _user;
		public User User
		{
			get => _user;
			set
			{
                // A level-up is reported only when a previous user with a non-empty Id exists and
                // the new level is higher: going from 4 to 5 sends 5.
                if (_user != null && _user.Level < value.Level)
                {
	                // 初回起動時はUserが存在しないためスルー
	                if (!string.IsNullOrEmpty(_user.Id))
	                {
		                SingletonGameObject<AppFoxPlugin>.SharedInstance.SendLevelUp(value.Level);
	                }
                }

				_user = value;
                OnReceiveUser?.Invoke(_user);
			}
		}
        
        /// <summary>
        /// 所持金
        /// </summary>
        public int Credit { get; set; }
        
        /// <summary>
        /// 最大スタミナ
        /// </summary>
        public int MaxSt { get; set; }
	}
}
