/*
 * Product-list view model whose LoadDataCommand calls GetProducts with an empty ositeminfo and
 * then clears the busy flag. DataList returns _dt, which nothing in this class fills, so it stays
 * the initially empty list.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Acr.UserDialogs;
namespace IxsaLin.Core
{
	public class ProductItemViewModel : BaseViewModel
	{
		public ProductItemViewModel(Boolean bRefresh = false)
		{
		}
	    // PROPERTIES
	    private List<ositeminfo> _dt = new List<ositeminfo>();
		private bool _isbusy = false;
		private Command _loadDataCommand;

		// PUBLIC PROPERTIES
		public List<ositeminfo> DataList
		{
            get
            {
                return _dt;
            }
		}
		public bool IsBusy
		{
			set
			{
				_isbusy = value;
			}
			get
			{
				return _isbusy;
			}
		}
        
		public Command LoadDataCommand
		{
			get
			{
                
				// Created once on first access; it can run only while IsBusy is false.
				return _loadDataCommand ?? (_loadDataCommand = new Command(LoadDataAsync, () => !IsBusy));
			}
		}

		public async void LoadDataAsync()
		{
            ositeminfo root = new ositeminfo();
            await OnlineStoreApiService.Instance.GetProducts(root);
			_isbusy = false;
			RaisePropertyChanged("IsBusy");
		}
	}
}
