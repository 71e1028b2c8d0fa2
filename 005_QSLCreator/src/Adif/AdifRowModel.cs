/*
 * Holds ADIF rows for a bound list: AdifRowModel wraps one AdifRow with a selection flag, a
 * date-time and two frequencies, and AdifRowViewModel keeps an observable collection of them plus
 * a current row. Only Selected and currentAdifRow call RaisePropertyChanged when set; the other
 * properties change without notification.
 */
using LORVIMEX.Adif.HamRadio;
using LORVIMEX.Common.Hamradio;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QslCreator.Adif
{
    public class AdifRowModel : BaseINPC
    {
        private bool selected { set; get; }

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        public AdifRow row { set; get; }

        public DateTime QsoDateTime { get; set; }
        public float Freqency { get; set; }
        public float Freqency_rx { get; set; }
    }

    public class AdifRowViewModel : BaseINPC
    {
        private AdifRowModel _currentAdifRow;

        public AdifRowViewModel()
        {
            AdifRows = new ObservableCollection<AdifRowModel>();
        }

        public void PopulateAdifRows(IEnumerable<AdifRowModel> adifRows)
        {
            // Clearing and refilling the same collection, instead of assigning a new one, replaces
            // the rows while anything already holding AdifRows keeps seeing the live list.
            AdifRows.Clear();
            foreach (AdifRowModel adifRow in adifRows)
            {
                AdifRows.Add(adifRow);
            }
        }

        public ObservableCollection<AdifRowModel> AdifRows { set; get; }

        public AdifRowModel currentAdifRow
        {
            get { return _currentAdifRow; }
            set
            {
                _currentAdifRow = value;
                RaisePropertyChanged("currentAdifRow");
            }
        }
    }
}
