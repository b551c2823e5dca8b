/*
 * Shows a value as a row of sprites under a UIGrid. Each character of the value's string is cloned
 * from the modes template with sprite name spriteName plus that character, then the grid is
 * repositioned.
 */
using UnityEngine;

namespace UI
{
	/// <summary>
	/// UIの数字
	/// </summary>
	[RequireComponent( typeof( UIGrid ) )]
	public class UISpriteNumber : MonoBehaviour
	{
		[SerializeField]
		private string spriteName;//どスプライト名前を選択するべきか
		
		[SerializeField]
		private GameObject modes;//表示をスプライトモード
		
		private UIGrid grid;

		[SerializeField]
		private int maxCount = int.MaxValue;//表示の上限
			
		[SerializeField]
		private int minCount = 1;//表示下限
		
		public void Init( object _o )
		{
			//表示をファイルを持つことが正しい仕事コンポーネントであることを確認し、
			if(modes.GetComponent<UISprite>() == null)
			{
				return;
			}
			//nullは処理しない。
			if(_o == null)
			{
				return;
			}
			if(grid == null)
			{
				grid = gameObject.GetComponent<UIGrid>();
			}
			//表示桁数の下限は１以上
			if(minCount < 1)
			{
				minCount = 1;
			}
			string s = _o.ToString ();
			//refleshすべての表示ファイル
			Global.DestroyChild(grid.transform);
			//桁数が足りなければ先頭に０を補う
			if(s.Length < minCount)
			{
				// With minCount 3, the value 7 becomes "007".
				s = s.PadLeft (minCount, '0');
			}
			//表示のレイアウトを作成してがレイアップ指定数を表示する
			for(int i=0; i<s.Length && i<maxCount; i++)
			{
				// maxCount keeps the leftmost characters: 12345 with maxCount 3 shows 123.
				CreatNumber( s[i] );
			}
			//表示を再配置
			grid.Reposition();
		}
		
		/// <summary>
		/// 表示単位を作成するレイアップ
		/// </summary>
		/// <param name="_one">一つのテキストは</param>
		private void CreatNumber( object _one )
		{
			GameObject _gameObject = null;
			// Every character, a minus sign included, becomes part of a sprite name: prefix num_
			// and character 5 give num_5.
			_gameObject = GameObject.Instantiate( modes ) as GameObject;
			//アクティブにして、
			_gameObject.SetActive( true );
			//指定フォルダーに入れる
			_gameObject.transform.parent = grid.transform;
			//スケール巻き戻し
			_gameObject.transform.localScale = Vector3.one;
			//現在の表示受信
			UISprite _sprite = _gameObject.GetComponent<UISprite>();
			//現在の表示ファイル名
			_sprite.spriteName = this.spriteName + _one.ToString();
			//UI打出し比率を拡大する
			_sprite.MakePixelPerfect();
		}

	}
}
