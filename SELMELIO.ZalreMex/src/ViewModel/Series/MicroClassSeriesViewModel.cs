/*
 * Loads one list of series from a web service during construction and exposes a selected series
 * that raises an event when it changes. The constructor calls InitalData, which calls GetSeries
 * with the WKC service type. GetSeries makes a synchronous HTTP GET built from
 * ConstValues.GetWxBzSeries and the type's integer value. It deserializes the JSON into a
 * SeriesResponseModel and maps each Data entry to a SeriesModel tagged with that type. Setting
 * SelectedSeries to a different non-null value fires SelectedSeriesChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model.Series;

using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.ViewModel.Series
{
    public class MicroClassSeriesViewModel
    {
        #region Private Properties

        private SeriesModel _selectedSeries;

        #endregion

        #region Public Properties

        public List<SeriesModel> SeriesSource { get; set; }

        #endregion

        #region Ctor

        public MicroClassSeriesViewModel()
        {
            // The list starts empty, and InitalData then replaces it outright instead of adding to
            // it.
            SeriesSource = new List<SeriesModel> ();

            InitalData ();
        }

        #endregion

        #region Private Methods

        private void InitalData()
        {
            SeriesSource = GetSeries(SeriesServiceType.WKC);
        }

        private List<SeriesModel> GetSeries(SeriesServiceType seriesType)
        {
            var series = new List<SeriesModel>();

            try
            {
                // The enum is cast to int, so the placeholder receives the numeric value, not the
                // name.
                var responseData = WebRequestHelper.HttpGetRequest(string.Format(ConstValues.GetWxBzSeries, (int)seriesType));

                var seriesModel = JsonConvert.DeserializeObject<SeriesResponseModel>(responseData);

                // A failed response, null data or empty data all return the empty list, never
                // null.
                if (!seriesModel.IsSuccess ||
                    seriesModel.Data == null ||
                    !seriesModel.Data.Any())
                {
                    return series;
                }

                // Each raw Data item becomes the Id of a new SeriesModel, in the order the
                // response gives them.
                series = seriesModel.Data.Select(p => new SeriesModel
                {
                    Id = p,
                    SerieType = seriesType
                }).ToList ();

                return series;
            }
            catch (Exception)
            {
                // Any exception is swallowed and the empty list is returned. This includes
                // failures in the request or the JSON parse, and a null deserialization result
                // that fails at IsSuccess.
                return series;
            }
        }

        #endregion

        #region Events And Delegates

        public delegate void SelectedSeriesHandler(object sender, SeriesModel selectedModel);

        public event SelectedSeriesHandler SelectedSeriesChanged;

        #endregion
    
        #region Public Properties

        public SeriesModel SelectedSeries
        {
            get { return this._selectedSeries; }
            set
            {
                if (Equals(value, this._selectedSeries))
                {
                    return;
                }

                // The field is stored before the null check, so assigning null clears the
                // selection without raising the event.
                this._selectedSeries = value;

                if (value == null)
                {
                    return;
                }

                this.OnSelectedSeriesChanged();
            }
        }

        #endregion
    
        #region Protected Methods

        protected virtual void OnSelectedSeriesChanged()
        {
            if (this._selectedSeries == null)
            {
                return;
            }

            // Passes the stored selection to subscribers and does nothing when there are none.
            SelectedSeriesChanged?.Invoke(this, this._selectedSeries);
        }

        #endregion
    }
}
