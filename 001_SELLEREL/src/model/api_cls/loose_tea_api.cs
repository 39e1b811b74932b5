/*
 * Holds the data for a product listing with filters. RootObject1 carries a page's facets, each
 * with FacetOption entries, and RootObject carries a page of Product entries, each with Variant
 * entries. final_refine holds one facet option together with its facet's name and query in a
 * single flat record. Variant and Product implement INotifyPropertyChanged so Xamarin.Forms
 * bindings refresh when chosen members change, while every other member is a plain property that
 * sends no notice.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace SELLEREL.model.api_cls
{
    public class loose_tea_api
    {
        public class FacetOption
        {
            public string Label { get; set; }
            public string Value { get; set; }
            /// <summary>
            /// Count is text, so any sum or comparison needs parsing first.
            /// </summary>
            public string Count { get; set; }

            /// <summary>
            /// imgsrc is a Xamarin.Forms ImageSource, so it can go straight to an Image view
            /// without conversion.
            /// </summary>
            public ImageSource imgsrc { get; set; }
        }

        public class Facet
        {
            public string FacetName { get; set; }
            public string FacetQuery { get; set; }
            public List<FacetOption> FacetOptions { get; set; }
        }

        public class RootObject1
        {
            public string pageid { get; set; }
            public List<Facet> Facets { get; set; }
        }



        /// <summary>
        /// Only bg_color notifies here; VariantId, VariantText and VariantPrice are plain
        /// properties.
        /// </summary>
        public class Variant : System.ComponentModel.INotifyPropertyChanged
        {
            public string VariantId { get; set; }

            public string VariantText { get; set; }

            public string VariantPrice { get; set; }

            /// <summary>
            /// _bg_color is itself a public auto-property, and writing it directly changes what
            /// bg_color returns without raising PropertyChanged.
            /// </summary>
            public string _bg_color { get; set; }
            public string bg_color
            {
                get { return _bg_color; }
                set
                {
                    // The equality check sends a notice only on a real change, so setting the same
                    // colour twice raises one event, not two.
                    if (_bg_color != value)
                    {
                        _bg_color = value;
                        OnPropertyChanged("bg_color");
                    }
                }
            }


            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// With no subscriber attached, PropertyChanged is null and the ?. operator skips the
            /// call instead of throwing.
            /// </summary>
            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

        }


        public class Product :INotifyPropertyChanged {
            /// <summary>
            /// These first members are plain auto-properties, so changing them after a view binds
            /// to them sends no notice and the view keeps the old value.
            /// </summary>
            public string id { get; set; }

            public string name { get; set; }

            public string price { get; set; }

            public List<Variant> Variants { get; set; }

            public string link { get; set; }

            public string description { get; set; }

            public string image { get; set; }

            /// <summary>
            /// These flags read false until they are set.
            /// </summary>
            public bool is_vis_variant_stack { get; set; }

            public bool is_visi_main_stack_header_list { get; set; }

            public ImageSource img_src_header_list { get; set; }

            public bool is_visi_detail_txt_header_list { get; set; }
            public string details_txt_header_list { get; set; }

            /// <summary>
            /// Because the event starts as an empty delegate, it is never null here, so the setters
            /// below invoke it directly without a null check.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = delegate { };

            private ImageSource fav_typ_img1;

            /// <summary>
            /// Unlike Variant.bg_color, these setters raise PropertyChanged on every assignment,
            /// even when the value does not change.
            /// </summary>
            public ImageSource fav_typ_img {
                get
                {
                    return fav_typ_img1;
                }
                set
                {
                    fav_typ_img1 = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("fav_typ_img"));
                }
            }

            private string VariantText1;
     
            public string VariantText
            {
                get
                {
                    return VariantText1;
                }
                set
                {
                    VariantText1 = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("VariantText"));
                }
            }


            private string grms_lbl_text1;
      
            public string grms_lbl_text
            {
                get
                {
                    return grms_lbl_text1;
                }
                set
                {
                    grms_lbl_text1 = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("grms_lbl_text"));
                }
            }


            private string VariantId1;
      
            public string VariantId {
            get
                {
                    return VariantId1;
                }
                set
                {
                    VariantId1 = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("VariantId"));
                }
            }


            private bool grms_grid_isvisible1;
       
            public bool grms_grid_isvisible
            {
                get
                {
                    return grms_grid_isvisible1;
                }
                set
                {
                    grms_grid_isvisible1 = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("grms_grid_isvisible"));
                }
            }

            private bool shoping_img_isvisible1;

            public bool shoping_img_isvisible
            {
                get
                {
                    return shoping_img_isvisible1;
                }
                set
                {
                    shoping_img_isvisible1 = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("shoping_img_isvisible"));
                }
            }

            private bool isConnected;

            public bool IsConnected
            {
                get { return isConnected; }
                set
                {
                    isConnected = value;
                    // nameof follows the property if it is renamed; the setters above pass string
                    // literals that must be edited by hand with any rename, or their bindings stop
                    // refreshing.
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsConnected)));
                    
                }
            }

            private bool isPlugged;

            public bool IsPlugged {
                get
                {
                    return isPlugged;
                }
                set
                {
                    isPlugged = value;
                    // The notice names IsPlugged, so a binding on IsPlugged refreshes when this
                    // value is set.
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsPlugged)));
                }
            }
        }

        /// <summary>
        /// Page number, page count and product count are text, so paging math needs parsing first,
        /// for example "3" to 3.
        /// </summary>
        public class RootObject
        {
            public string pageid { get; set; }

            public string numberofproducts { get; set; }

            public string pagenum { get; set; }

            public string numberofpages { get; set; }

            public List<Product> products { get; set; }
        }

        /// <summary>
        /// final_refine repeats a facet's FacetName and FacetQuery next to one option's Label,
        /// Value and Count, so a single flat list of these can stand in for the nested Facet and
        /// FacetOption shape.
        /// </summary>
        public class final_refine
        {
            public string FacetName { get; set; }
            public string FacetQuery { get; set; }
            public string Label { get; set; }
            public string Value { get; set; }
            public string Count { get; set; }

            public ImageSource imgsrc { get; set; }

            public bool is_vis_title { get; set; }

            public bool is_vis_sub_title { get; set; }

            public ImageSource arrow_img { get; set; }

            /// <summary>
            /// txt_clr is a Xamarin.Forms Color struct, so it holds its default value rather than
            /// null when never set.
            /// </summary>
            public Color txt_clr { get; set; }
        }

    }
}
