/*
 * Shared load flow for list pages: subclasses implement LoadAsync by passing a request to
 * LoadListAsync and storing the result in their own list property.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALRERIO.ViewModels
{
    /// <summary>Base of the list view models: isLoading while a list loads; a failed request gives an empty list;
    /// RefreshCommand loads it again with IsRefreshing.</summary>
    public abstract class ListViewModel : BaseViewModel
    {
        bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public ICommand RefreshCommand { get; }

        public ListViewModel()
        {
            // IsRefreshing is reset after LoadAsync; since LoadListAsync swallows request errors,
            // a failing load does not leave the flag on.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await LoadAsync();
                IsRefreshing = false;
            });
        }

        protected abstract Task LoadAsync();

        bool _isLoading;
        public bool isLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        protected async Task<List<T>> LoadListAsync<T>(Func<Task<List<T>>> getList)
        {
            isLoading = true;
            try
            {
                // A null reply is turned into an empty list, so bound views never get null after a
                // load.
                return await getList() ?? new List<T>();
            }
            catch (Exception)
            {
                return new List<T>();
            }
            finally
            {
                // Runs on success and failure; overlapping loads can clear isLoading while another
                // is still running.
                isLoading = false;
            }
        }
    }
}
