/*
 * Loads series lists from a web service for every SeriesServiceType except WKC and keys them by
 * type. It also exposes a selected series that raises an event on change. The constructor first
 * adds an empty list for each type. InitalData then replaces each entry with the result of
 * GetSeries, which makes one synchronous HTTP GET per type, deserializes the JSON and maps each
 * Data entry to a SeriesModel tagged with that type. A failing type keeps an empty list.
 * SelectedSeries ignores null, so once a selection is set it can be replaced but not cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model.Series;

using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.ViewModel.Series
{
    public class ReadingSeriesViewModel
    {
        #region Private Properties

        private SeriesModel _selectedSeries;

        #endregion 

        #region Public Properties

        /// <summary>
        ///     1.key is serviceType
        /// </summary>
        public Dictionary<SeriesServiceType, List<SeriesModel>> SeriesSource { get; set; }

        /// <summary>
        /// Holds every SeriesServiceType value except WKC. As a deferred LINQ query, it is
        /// re-evaluated each time it is enumerated, which happens twice during construction.
        /// </summary>
        private readonly IEnumerable<SeriesServiceType> _seriesServiceTypes = Enum.GetValues(typeof (SeriesServiceType)).Cast<SeriesServiceType>().Where(p => p != SeriesServiceType.WKC);

        #endregion

        #region Ctor

        public ReadingSeriesViewModel()
        {
            SeriesSource = new Dictionary<SeriesServiceType, List<SeriesModel>>();

            // Seeding every key with an empty list means each type has an entry before any request
            // is made.
            _seriesServiceTypes.ForEach (p => SeriesSource.Add(p, new List<SeriesModel>()));

            InitalData ();
        }

        #endregion

        #region Private Methods

        private void InitalData()
        {
            // Requests run one after another, one per type, and each result overwrites the seeded
            // empty list.
            _seriesServiceTypes.ForEach(p => SeriesSource[p] = GetSeries(p));
        }

        private List<SeriesModel> GetSeries(SeriesServiceType seriesType)
        {
            var series = new List<SeriesModel >();

            try
            {
                var responseData = WebRequestHelper.HttpGetRequest(string.Format(ConstValues.GetWxBzSeries, (int)seriesType));

                var seriesModel = JsonConvert.DeserializeObject<SeriesResponseModel>(responseData);

                // A failed response, null data or empty data return the empty list, so the
                // dictionary entry is never null.
                if (!seriesModel.IsSuccess ||
                    seriesModel.Data == null ||
                    !seriesModel.Data.Any ())
                {
                    return series;
                }

                series = seriesModel.Data.Select(p => new SeriesModel
                {
                    Id = p,
                    SerieType = seriesType
                }).ToList ();

                return series;
            }
            catch (Exception)
            {
                // Any exception, including a null deserialization result failing at IsSuccess,
                // leaves this type with an empty list.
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

                // Null is rejected before anything is stored, so it never replaces an existing
                // selection and raises no event.
                if (value == null)
                {
                    return;
                }

                this._selectedSeries = value;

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
