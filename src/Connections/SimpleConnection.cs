using System;
using Agilent.TMDeveloper.ComponentModel.Connections;
using System.ComponentModel;
using System.ComponentModel.Design .Serialization ;
using System.Xml;

namespace Agilent.TMComponents.Connections
{
	/// <summary>
	/// Summary description for SimpleConnectionModule.
	/// </summary>
	[DesignerSerializer(typeof(SimpleConnection.SimpleConnectionSerializer), typeof(ConnectionSerializer))]
    [Agilent.TMDeveloper.ComponentModel.Explorable]
    [ConnectionDesignerData("End1,End2")]
    [System.ComponentModel.Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.SimpleDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    public class SimpleConnection : SinglePathBaseConnection, ISimpleConnection
	{
		/// <summary>
		/// Constructs a SimpleConnection module instance adding it to the specified IContainer
		/// </summary>
		/// <param name="container">Container to add the new ConnectionModule to</param>
		public SimpleConnection(IContainer container) : base(container)
		{
		}

		/// <summary>
		/// Constructs a SimpleConnection module instance
		/// </summary>
		public SimpleConnection()
		{
		}

        #region SimpleConnection Initialize Method

        /// <summary>
        /// Initializes this connection module.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize the Path property of this connection module.
            SetPath(new SimpleConnection.SimplePath());
        }

        #endregion

        #region SimpleConnection InitializeProperties Method

        /// <summary>
        /// Initializes this connection, resetting its property values to the default.
        /// </summary>
        protected override void InitializeProperties()
        {
            // Nothing is added here; the base class sets up all property defaults.
            base.InitializeProperties();
        }
        #endregion

        #region SimpleConnection ObtainResources Method

        /// <summary>
        /// Obtains resources needed for this connection module.
        /// </summary>
        protected override void ObtainResources()
        {
        }
        #endregion

        #region SimpleConnection CreateChildComponents Method
        /// <summary>
        /// Creates child components needed for this object, adding them to this component's container.
        /// </summary>
        protected override void CreateChildComponents()
        {
            base.CreateChildComponents();
        }
        #endregion

        #region SimpleCOnnection InitializeChildComponents Method
        /// <summary>
        /// Initializes the child components this object, setting properties to a default state.
        /// </summary>
        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents();
        }
        #endregion


        #region SimpleConnection Clone Method
        /// <summary>
        /// Creates a copy of this connection module.
        /// </summary>
        public override ConnectionModule Clone()
        {
            return CopyTo(new SimpleConnection());
        }
        #endregion

        #region ISimpleConnection Members

        void ISimpleConnection.Connect()
        {
            base.Connect();
        }

        void ISimpleConnection.Disconnect()
        {
            base.Disconnect();
        }

        #endregion

        /// <summary>
        /// The Path Property of this connection, contains the path end collection of assets used to make
        /// the measurement the connection is made for.
        /// </summary>
        [Description("The Path contained by this connection object.")]
        public new SimpleConnection.SimplePath Path
        {
            // The cast holds only while Initialize installs this SimplePath type or a subclass of
            // it.
            get { return (SimpleConnection.SimplePath)base.Path; }
        }


        #region Serializers

        internal class SimpleConnectionSerializer : SinglePathBaseConnection.SinglePathBaseConnectionSerializer
        {
            public override object Deserialize(IDesignerSerializationManager manager, object xml)
            {
                // The instance is created through the manager under the name from the XML before
                // its contents are deserialized into it.
                SimpleConnection result = (SimpleConnection)manager.CreateInstance(typeof(SimpleConnection), new Object[] { }, GetName(xml as XmlNode), true);
                DeserializeConnection(manager, result, xml);
                return result;
            }
        }

        /// <summary>
        /// The SimplePath class is the path that a simple connection uses to make measurements.
        /// </summary>
        [DesignerSerializer(typeof(SimplePathSerializer), typeof(ConnectionSerializer))]
        public new class SimplePath : SinglePathBaseConnection.SimplePath
        {
            private PathEnd m_End1;
            private PathEnd m_End2;

            /// <summary>
            /// Constructs a new Path having an empty name
            /// </summary>
            public SimplePath()
                : base(string.Empty)
            {
                m_End1 = new PathEnd();
                m_End2 = new PathEnd();
            }


            /// <summary>
            /// Constructs a new Path having the specified name
            /// </summary>
            /// <param name="name">The name of the path</param>
            public SimplePath(string name)
                : base(name)
            {
                m_End1 = new PathEnd();
                m_End2 = new PathEnd();
            }

            /// <summary>
            /// This overload stores the given ends through the setters, which replace null with a
            /// new PathEnd.
            /// </summary>
            public SimplePath(string name, PathEnd end1, PathEnd end2, Prompt prompt)
                : base(name, prompt)
            {
                End1 = end1;
                End2 = end2;
            }


            /// <summary>
            /// The first end of the path
            /// </summary>
            [Description("The End End1 of the Path")]
            public PathEnd End1
            {
                get { return m_End1; } 
                // A null assignment is replaced by a new PathEnd, so End1 never becomes null
                // through the property.
                set { m_End1 = (value == null) ? new PathEnd() : value; }
            }

            /// <summary>
            /// The second end of the path
            /// </summary>
            [Description("The End End2 of the Path")]
            public PathEnd End2
            {
                get { return m_End2; }
                set { m_End2 = (value == null) ? new PathEnd() : value; }
            }

            /// <summary>
            /// A new collection is built on every call; the "End1" and "End2" keys match
            /// ConnectionDesignerData and the names RfConnection passes to GetAssets.
            /// </summary>
            public override PathEndCollection Ends
            {
                get
                {
                    PathEndCollection ends = new PathEndCollection();
                    ends.Add("End1", m_End1);
                    ends.Add("End2", m_End2);
                    return ends;
                }
            }




            /// <summary>
            /// End1 and End2 are never written out by the designer serializer; only the base path
            /// state is persisted.
            /// </summary>
            private bool ShouldSerializeEnd1()
            {
                return false;
            }

            private bool ShouldSerializeEnd2()
            {
                return false;
            }


            protected override Path CopyTo(Path path)
            {
                SimplePath result = base.CopyTo(path) as SimplePath;

                // The ends are cloned, so the copy and the original do not share PathEnd objects.
                result.End1 = this.End1.Clone();
                result.End2 = this.End2.Clone();

                return result;
            }


            public override Path Clone()
            {
                return CopyTo(new SimplePath());
            }
        }

        internal class SimplePathSerializer : PathConnectionSerializer
        {
        }

        #endregion
    }
}
