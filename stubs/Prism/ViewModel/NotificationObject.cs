// Stand-in for Prism 4 (Microsoft.Practices.Prism.ViewModel): NotificationObject, the base of the
// view models. It raises INotifyPropertyChanged.PropertyChanged by name or from a property
// expression such as () => this.Name.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Microsoft.Practices.Prism.ViewModel
{
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            Expression body = propertyExpression.Body;
            var conversion = body as UnaryExpression;
            if (conversion != null && conversion.NodeType == ExpressionType.Convert)
            {
                body = conversion.Operand;
            }
            // Fields and static members pass here; Prism 4 throws unless the expression names an
            // instance property.
            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property, like () => this.Name.", "propertyExpression");
            }
            RaisePropertyChanged(member.Member.Name);
        }
    }
}
