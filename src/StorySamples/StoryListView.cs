/*
 * Builds a two-pane picker from a map of directory names to file names: one button per directory
 * and a file pane filtered by substring. Clicking a directory rebuilds the file pane, and clicking
 * a file passes "directory/file" to the callback given to Show. The selected directory name is
 * static, so later instances reopen it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StorySamples
{
	[AddComponentMenu("Scripts/Lorderix.StorySamples/StorySamples.StoryListView")]
	public class StoryListView : MonoBehaviour
	{
		[SerializeField] private GameObject _itemPrefab;
		[SerializeField] private ScrollRect _directoryScrollRect;
		[SerializeField] private ScrollRect _fileScrollRect;
		[SerializeField] private InputField _inputField;
		private Dictionary<string, List<string>> _directoryGroup = new Dictionary<string, List<string>>();
		/// <summary>
		/// Static, so it outlives this component. Show reopens it only while it is still a key of
		/// the new map; otherwise the dictionary indexer in ShowFileList throws.
		/// </summary>
		private static string _currentDirectoryName;
		private Action<string> _onClicked;

		public void Show (Dictionary<string, List<string>> paths, Action<string> onClicked)
		{
			_onClicked = onClicked;

			_directoryGroup = paths;
			foreach (var group in _directoryGroup)
			{
				var directoryPath = group.Key;
				var item = Instantiate<GameObject>(_itemPrefab);
				// The item is named after the directory so that SetCurrentDirectory can find it by
				// name and highlight it.
				item.name = directoryPath;
				item.transform.SetParent(_directoryScrollRect.content, false);
				item.GetComponent<StoryListItem>().Show(directoryPath, () => { ShowFileList(directoryPath, _inputField.text); });
			}

			// 直近で読み込んでたディレクトリに入る
			if (string.IsNullOrEmpty(_currentDirectoryName))
			{
				// First() throws on an empty map, so Show needs at least one directory unless a
				// name is already remembered.
				_currentDirectoryName = _directoryGroup.First().Key;
			}

			ShowFileList(_currentDirectoryName, _inputField.text);
		}

		private void ShowFileList (string directoryName, string filter)
		{
			// 表示されているファイル一覧を削除
			foreach (RectTransform child in _fileScrollRect.content)
			{
				Destroy(child.gameObject);
			}

			// 指定されたディレクトリを表示
			SetCurrentDirectory(directoryName);
			// Contains with an empty filter matches every name, so an empty input field lists the
			// whole directory.
			foreach (var fileName in _directoryGroup[directoryName].Where(a => a.Contains(filter)))
			{
				var item = Instantiate<GameObject>(_itemPrefab);
				item.transform.SetParent(_fileScrollRect.content, false);
				item.GetComponent<StoryListItem>().Show(fileName, () => { _onClicked(directoryName + "/" + fileName); });
			}
		}

		private void SetCurrentDirectory (string directoryName)
		{
			_currentDirectoryName = directoryName;

			// 現在のディレクトリの色を変える
			foreach (RectTransform child in _directoryScrollRect.content)
			{
				if (child.name == directoryName)
				{
					child.GetComponent<Image>().color = new Color32(255, 161, 161, 255);
				}
				else
				{
					child.GetComponent<Image>().color = Color.white;
				}
			}
		}

		public void OnFinishedEditFilter (string filterText)
		{
			ShowFileList(_currentDirectoryName, filterText);
		}
	}
}
