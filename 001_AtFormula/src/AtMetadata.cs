/*
 * Keeps the formula's data sources and data models in observable lists and defines AtDataSource. A
 * source reaches its models by searching DataModels, not through references of its own. Renaming a
 * source tells every model bound to it that its DataSourceId changed. Disposing a source unbinds
 * those models before removing the source from the list.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// フォーミュラのメタデータ（データソースとデータモデル）です。
    /// </summary>
    public class AtMetadata
    {
        public ObservableCollection<AtDataSource> DataSources { get; } = new ObservableCollection<AtDataSource>();

        public ObservableCollection<AtDataModel.DataModel> DataModels { get; } = new ObservableCollection<AtDataModel.DataModel>();

        /// <summary>
        /// The new source has every property at its default, with Id null until the caller sets it.
        /// </summary>
        public AtDataSource AddDataSource()
        {
            var dataSource = new AtDataSource();
            DataSources.Add(dataSource);
            return dataSource;
        }

        public void DeleteDataSource(AtDataSource dataSource)
        {
            // Null is ignored. Disposal runs AtDataSource.OnDispose, which also takes the source
            // out of DataSources.
            dataSource?.Dispose();
        }

        public AtDataModel.DataModel FindDataModelById(string id)
        {
            // Linear search returning the first model with a matching Id, or null. A null id
            // matches a model whose Id is null.
            return DataModels.FirstOrDefault(x => x.Id == id);
        }
    }

    /// <summary>
    /// データソースです。IDは3D-SUITE実行時にファイルと結び付けるパラメータ名です。
    /// </summary>
    public class AtDataSource : AtFormulaBase
    {
        private string _id;
        private DataSourceType _type;
        private string _encoding;
        private bool _attachment;
        private string _description;

        public string Id
        {
            get => _id;
            set
            {
                var prevId = _id;
                if (SetProperty(ref _id, value))
                {
                    // Each bound model raises its own DataSourceId notice, since that property is
                    // derived from this source's Id.
                    foreach (var dataModel in AtFormula.Instance.Metadata.DataModels.Where(x => x.DataSource == this))
                    {
                        dataModel.OnDataSourceIdChanged();
                    }
                    AtFormula.Publish(new Interactions.IdChanged(this, prevId));
                }
            }
        }

        public DataSourceType Type { get => _type; set => SetProperty(ref _type, value); }

        public string Encoding { get => _encoding; set => SetProperty(ref _encoding, value); }

        public bool Attachment { get => _attachment; set => SetProperty(ref _attachment, value); }

        public string Description { get => _description; set => SetProperty(ref _description, value); }

        protected override void OnDispose()
        {
            // Setting DataSource to null on each bound model publishes a DataSourceChanged for
            // that model before the source leaves the list.
            foreach (var dataModel in AtFormula.Instance.Metadata.DataModels.Where(x => x.DataSource == this))
            {
                dataModel.DataSource = null;
            }
            AtFormula.Instance.Metadata.DataSources.Remove(this);
        }
    }
}
