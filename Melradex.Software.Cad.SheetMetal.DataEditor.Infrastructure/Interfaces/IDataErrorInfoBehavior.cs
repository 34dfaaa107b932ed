/*
 * Error tracking for data binding that combines IDataErrorInfo with error and property change
 * notifications; properties are registered by name or by a lambda such as () => Thickness,
 * optionally on another INotifyErrorAndPropertyChanged source, and SetError attaches a message to
 * one.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IDataErrorInfoBehavior : INotifyErrorAndPropertyChanged, IDataErrorInfo, ISetError
    {
        event EventHandler<DataErrorsChangedEventArgs> ErrorChanged;
        bool HasError { get; }
        void Add(string propertyName);
        void Add<T>(Expression<Func<T>> propertyExpression);
        void Add(INotifyErrorAndPropertyChanged notifyErrorProperty, string propertyName);
        void Add<T>(INotifyErrorAndPropertyChanged notifyErrorProperty, Expression<Func<T>> propertyExpression);
        void SetError<T>(Expression<Func<T>> propertyExpression, string errorMessage);
    }
}
