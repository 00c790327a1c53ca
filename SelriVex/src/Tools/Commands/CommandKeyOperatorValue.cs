/*
 * Holds one key, operator and value triple and raises PropertyChanged whenever any of its three
 * properties is assigned, so bound views can refresh.
 */
using System.ComponentModel;

namespace SelriVex.Tools.Commands
{
    /// <summary>
    /// 命令关键字 操作符 关键字对应值
    /// </summary>
    public class CommandKeyOperatorValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string key;
        private string val;
        private OPERATOR op;

        public string Key { get
            {
                return key;
            } 
            set
            {
                // Raises the event on every assignment, even when the new key equals the old one.
                key = value;
                NotifyPropertyChanged("Key");
            } }
        public string Value { 
            get
            {
                return val;
            }
            set
            {
                val = value;
                NotifyPropertyChanged("Value");
            }
        }
        public OPERATOR Operator {
            get
            {
                return op;
            }
            set
            {
                op = value;
                NotifyPropertyChanged("Operator");
            }
        }

        /// <summary>
        /// Assigns through the properties, but no handler can be attached yet, so these
        /// notifications reach no one.
        /// </summary>
        public CommandKeyOperatorValue(string key, string value, OPERATOR op = OPERATOR.EQUAL)
        {
            Key = key;
            Value = value;
            Operator = op;
        }
        private void NotifyPropertyChanged(string propertyName)
        {
            // Raising is a no-op when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
