/*
 * Lets derived objects take members that are created at runtime through dynamic. Each assignment
 * stores the value in a per-instance dictionary keyed by member name and raises PropertyChanged
 * with that name; each read returns the stored value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace ShortPositionRestorationChecker
{
    // DynamicObject継承しINotifyPropertyChangedを実装したクラス
    public abstract class DynamicNotifyPropertyChangedBase : DynamicObject, INotifyPropertyChanged
    {
        // Dictionary<string, object>でプロパティを保持する
        Dictionary<string, object> _propertyDictionary = new Dictionary<string, object>();

        /// <summary>
        /// プロパティ値の変更通知用のイベント。
        /// UIからのデータバインドを受けている場合、このイベントをきっかけに値を読み直しが行われます。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// UI上のコントロールに変更を通知します。
        /// </summary>
        /// <param name="info">変更したプロパティの名前</param>
        protected void NotifyPropertyChanged(string info)
        {
            // With no subscriber attached, the notification is skipped.
            if (null != PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// プロパティに値をセットしたときのイベント実装
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {

            // Assigning a name a second time overwrites the value, so the dictionary keeps one
            // entry per name.
            if (!_propertyDictionary.ContainsKey(binder.Name))
            {
                _propertyDictionary.Add(binder.Name, value);
            }
            else
            {
                _propertyDictionary[binder.Name] = value;
            }

            // プロパティの変更を通知
            NotifyPropertyChanged(binder.Name);
            // Returning true accepts an assignment to any member name, so setting never fails at
            // bind time.
            return true;

        }

        /// <summary>
        /// プロパティから値を取得したときのイベント実装
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {

            if (_propertyDictionary.ContainsKey(binder.Name))
            {
                result = _propertyDictionary[binder.Name];
                return true;
            }
            else
            {
                // A member that was never assigned falls back to DynamicObject, which returns
                // false, so the dynamic read fails with a binder exception.
                return base.TryGetMember(binder, out result);
            }
        }
    }
}
