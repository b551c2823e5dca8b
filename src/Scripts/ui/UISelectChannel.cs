/*
 * Drives a row of selectable labels. Choosing one by label or by index clamps the index, moves the
 * slider to that label, sets colour and shadow for selected and unselected labels, and reports the
 * index to the callback given in OnInit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI {
	/// <summary>
	/// UISelectChannel
	/// </summary>
	public class UISelectChannel : MonoManager {
		
		[SerializeField]
		private List<UILabel> canSelectes;
		
		[SerializeField]
		private Transform slider;
		
		[SerializeField]
		private Color selecteColor = new Color(1,1,1,1);
		
		[SerializeField]
		private Color noSelecteColor = new Color(1,1,1,1);
		
		[SerializeField]
		private bool isSelecteShaow = false;
		
		[SerializeField]
		private bool isNoSelecteShaow = false;
		
		private UICallBack receiver = null;
		
		public void OnInit( UICallBack _cb ) {
			this.receiver = _cb;
		}
		
		public void OnInit( UICallBack _cb , int _default ) {
			this.receiver = _cb;
			SetChannel( _default );
		}
		
		public void OnSelected( UILabel _uil ) {
			// A label not in the list gives IndexOf -1, which SetChannel clamps to 0.
			SetChannel( this.canSelectes.IndexOf( _uil ) );
		}
		
		public void OnSelectedCount( int _count ) {
			_count = Mathf.Clamp( _count , 0 , this.canSelectes.Count -1 );
			// IndexOf returns _count itself unless the same label also appears earlier in the
			// list.
			SetChannel( this.canSelectes.IndexOf( this.canSelectes[_count] ) );
		}

		public void SetNew(int channel, bool hasNew)
		{
			// The label's first child serves as the new-marker; out-of-range channels and labels
			// without children are ignored.
			if(channel < 0 || channel >= canSelectes.Count) return;
			
			if(canSelectes[channel].gameObject.transform.childCount>0)
			{
				GameObject _tf = canSelectes[channel].gameObject.transform.GetChild(0).gameObject;
				_tf.SetActive(hasNew);
			}
		}
		
		private void SetChannel( int _channel ) {
			_channel = Mathf.Clamp( _channel , 0 , this.canSelectes.Count -1 );
			
			this.slider.transform.localPosition = this.canSelectes[_channel].transform.localPosition;
			
			for( int n = 0 ; n < canSelectes.Count ; n++ ) {
				bool selected = (n == _channel);
				
				if(isSelecteShaow && selected){
					canSelectes[n].effectStyle = UILabel.Effect.Shadow;
				}else if(isNoSelecteShaow && !selected){
					canSelectes[n].effectStyle = UILabel.Effect.Shadow;
				}else{
					canSelectes[n].effectStyle = UILabel.Effect.None;
				}
				
				canSelectes[n].color = selected ? selecteColor : noSelecteColor;				
			}
			
			// The callback fires on every call, even when the selection is unchanged.
			if(this.receiver != null){
				this.receiver(_channel);
			}
						
		}
	}
}
