using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel.Connections;

namespace Agilent.TMComponents.Connections
{
	/// <summary>
	/// Specifies a connection with multiple path options for a spectrum application to provide connectivity between two ports of an instrument
	/// </summary>
	[System.ComponentModel.Designer("Agilent.TMDeveloper.Design.Connections.ModuleDesigners.MultipathDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	[ConnectionDesignerData("End1,End2")]
    [DesignerSerializer(typeof(MultiPathConnection.MultiPathConnectionSerializer), typeof(Agilent.TMDeveloper.ComponentModel.Connections.ConnectionSerializer))]
    [Agilent.TMDeveloper.ComponentModel.Explorable]
    public class MultiPathConnection : MultiPathBaseConnection, IMultiPathConnection
	{
		/// <summary>
		/// Constructs a MultiPathConnection objects adding the object to the specified IContainer
		/// </summary>
		/// <param name="container">The IContainer to add this instance of <see cref="MultiPathConnection"/> to</param>
		public MultiPathConnection(IContainer container) : base(container)
		{
		}


		/// <summary>
		/// Constructs a MultiPathConnection object
		/// </summary>
		public MultiPathConnection()
		{
		}

		#region MultiPathConnection Paths Property
		[Description("The collection of Paths contained in this connection object")]
		public new PathCollection Paths
		{
            // The cast holds only because Initialize installs a
            // MultiPathConnection.PathCollection; a base collection of another type would make
            // this getter throw InvalidCastException.
            get { return (PathCollection)base.Paths; }
        }

        #endregion
        #region MultiPathConnection InitializeProperties Method
        /// <summary>
		/// Initializes the public properties for this object.
		/// </summary>
        protected override void InitializeProperties()
		{
			base.InitializeProperties();
		}
		#endregion

		#region MultiPathConnection ObtainResources Method
		/// <summary>
		/// Obtains the resources for this <see cref="MultiPathConnection"/> instance.
		/// </summary>
		protected override void ObtainResources()
		{
		}
		#endregion
		
		#region MultiPathConnection CreateChildComponents Method
		/// <summary>
		/// Creates child components for a <see cref="MultiPathConnection"/> object and adds them to the MultiPathConnection's Container
		/// </summary>
		protected override void CreateChildComponents()
		{
			base.CreateChildComponents();
		}
		#endregion		
		
		#region MultiPathConnection InitializeChildComponents Method
		/// <summary>
		/// Sets default values for any child components for the <see cref="MultiPathConnection"/> object
		/// </summary>
		protected override void InitializeChildComponents()
		{
			base.InitializeChildComponents();
		}
		#endregion

		#region IMultiPathConnection Methods
		void IMultiPathConnection.Connect(Enum channelName)
		{
			// The enum member's name is used as the channel name, so enum members must be spelled
			// exactly like the path names they select.
			Connect(channelName.ToString());
		}

		void IMultiPathConnection.Disconnect()
		{
			Disconnect();
		}

		void IMultiPathConnection.Connect(string channelName)
		{
			// Both interface overloads end in the same string-based Connect, so selecting by enum
			// or by name behaves alike.
			Connect(channelName); // Call the module's connect method.
		}
        #endregion

        #region MultiPathConnection Initialize Method

        /// <summary>
        /// Initializes this connection module, creating its PathCollection.
        /// </summary>
        protected override void Initialize()
        {
            // Every path added through this collection is a MultiPathConnection.Path, which the
            // Paths getter and the typed indexer rely on when they cast.
            SetPathCollection(new MultiPathConnection.PathCollection(this));
        }
        #endregion

        #region MultiPathConnection Clone Method
        /// <summary>
        /// Returns a copy of this module.
        /// </summary>
        /// <returns>A copy of this module</returns>
        public override ConnectionModule Clone()
        {
            // A fresh instance is passed to CopyTo so the copy is built by the base class's copy
            // logic rather than sharing this module's state.
            return CopyTo(new MultiPathConnection());
        }
        #endregion


		#region MultiPathConnectionSerializer Nested Serializer class

		internal class MultiPathConnectionSerializer : MultiPathBaseConnection.MultiPathBaseConnectionSerializer
		{
			public override object Deserialize(IDesignerSerializationManager manager, object xml)
			{
				// The instance is created through the serialization manager with the name read
				// from the XML node, so the designer can site and track it before its properties
				// are filled in.
				MultiPathConnection result = (MultiPathConnection)manager.CreateInstance(typeof(MultiPathConnection), new object[] { }, GetName(xml as XmlNode), true);
				// Properties are filled only after the instance exists under its final name.
				DeserializeConnection(manager, result, xml);
				return result;
			}
		}
		#endregion

        /// <summary>
        /// The Path class is one of the paths that a multipath connection uses to make measurements.
        /// </summary>
        [DesignerSerializer(typeof(PathSerializer), typeof(Agilent.TMDeveloper.ComponentModel.Connections.ConnectionSerializer))]
        public class Path : MultiPathBaseConnection.MultiPathPath
        {
            private PathEnd m_End1;
            private PathEnd m_End2;

            /// <summary>
            /// A path always starts with two non-null ends, so Ends and CopyTo never see a null
            /// end.
            /// </summary>
            public Path()
                : base(string.Empty)
            {
                m_End1 = new PathEnd();
                m_End2 = new PathEnd();
            }

            public Path(string name)
                : base(name)
            {
                m_End1 = new PathEnd();
                m_End2 = new PathEnd();
            }

            /// <summary>
            /// This overload stores the given ends through the End1 and End2 setters, which replace
            /// null with a new PathEnd.
            /// </summary>
            public Path(string name, PathEnd end1, PathEnd end2, Prompt prompt)
                : base(name, prompt)
            {
                this.End1 = end1;
                this.End2 = end2;
            }


            /// <summary>
            /// The first end of the path
            /// </summary>
            [Description("The End End1 of the Path")]
            public PathEnd End1
            {
                get { return this.m_End1; }
                set
                {
                    // A null assignment is replaced by a new PathEnd, so End1 never becomes null
                    // through the property.
                    if (value == null)
                        m_End1 = new PathEnd();
                    else
                        m_End1 = value;
                }
            }

            /// <summary>
            /// The second end of the path
            /// </summary>
            [Description("The End End2 of the Path")]
            public PathEnd End2
            {
                get { return this.m_End2; }
                set
                {
                    // A null assignment is replaced by a new PathEnd, keeping End2 non-null
                    // through the property.
                    if (value == null)
                        m_End2 = new PathEnd();
                    else
                        m_End2 = value;
                }
            }

            public override PathEndCollection Ends
            {
                get
                {
                    // A new collection is built on every call, so adding to or removing from the
                    // result does not change the path; the keys "End1" and "End2" match the names
                    // in ConnectionDesignerData.
                    PathEndCollection ends = new PathEndCollection();
                    ends.Add("End1", m_End1);
                    ends.Add("End2", m_End2);
                    return ends;
                }
            }

            protected override Agilent.TMDeveloper.ComponentModel.Connections.Path CopyTo(Agilent.TMDeveloper.ComponentModel.Connections.Path path)
            {
                Path result = base.CopyTo(path) as Path;

                // The ends are cloned, so the copy and the original do not share PathEnd objects.
                result.End1 = this.End1.Clone();
                result.End2 = this.End2.Clone();

                return result;
            }

            public override Agilent.TMDeveloper.ComponentModel.Connections.Path Clone()
            {
                return CopyTo(new Path());
            }


        }

        public class PathCollection : MultiPathBaseConnection.PathCollection
        {
            public PathCollection(MultiPathConnection module) : base(module) { }

            public new MultiPathConnection.Path this[int idx]
            {
                // The cast assumes every item went in through InternalAdd; an item of another Path
                // type would throw InvalidCastException here.
                get { return (MultiPathConnection.Path)InnerList[idx]; }
            }

            protected override Agilent.TMDeveloper.ComponentModel.Connections.Path InternalAdd()
            {
                Path result = new Path();
                // The new path is registered in the model before it is returned, so the caller
                // receives a path that is already part of the connection.
                AddToModel(result);
                return result;
            }

            public new MultiPathConnection.Path Add()
            {
                return (MultiPathConnection.Path)InternalAdd();
            }


        }

        internal class PathSerializer : Agilent.TMDeveloper.ComponentModel.Connections.PathConnectionSerializer
        {
        }
    }
}
