/*
 * Base for handlers that prepare the execution stack and map instance a scheduler starts from.
 * MapData is built on first read by calling PrepareStack and then PrepareMapInstance, which
 * subclasses override to seed the stack and reset instance state.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal abstract class AbstractDataHandler
    {

        private MapData m_mapData;

        protected CompiledTransitionMap CompiledMap;
        protected IMapInstance MapInstance;

        public MapData MapData
        {
            get
            {
                // Cached so the preparation, which can change the instance, runs only once;
                // MapSchedular's constructor reads MapData twice and gets the same object both
                // times.
                m_mapData = m_mapData ?? BuildMapData();
                return m_mapData;
            }
        }



        public AbstractDataHandler(IMapInstance mapInstance, CompiledTransitionMap compiledMap)
        {
            if (mapInstance == null)
            {
                throw new ArgumentNullException("mapInstance", ResManager.LoadKDString("mapInstance不能为空", "002530030017188", SubSystemType.WF, new object[0]));
            }
            if (compiledMap == null)
            {
                throw new ArgumentNullException("compiledMap", ResManager.LoadKDString("compiledMap不能为空", "002530030017200", SubSystemType.WF, new object[0]));
            }

            MapInstance = mapInstance;
            CompiledMap = compiledMap;
        }


        protected virtual Stack<IMapStateInstance> PrepareStack()
        {
            return new Stack<IMapStateInstance>();
        }

        protected virtual IMapInstance PrepareMapInstance()
        {
            return MapInstance;
        }




        private MapData BuildMapData()
        {
            // Stack first: FailureDataHandler reads Pendings and FailureItem here, and its
            // PrepareMapInstance then clears them.
            var stack = PrepareStack();
            var mapInstance = PrepareMapInstance();

            return new MapData(CompiledMap, mapInstance, stack);
        }



    }
}
