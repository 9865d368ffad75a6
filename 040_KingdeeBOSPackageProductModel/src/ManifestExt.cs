/*
 * Orders package manifests for installation through a QuikGraph dependency graph. ToEdges links
 * each package to the package it extends, unless IncludedExtended is set, and to each id in
 * DependentPackageIds, keeping only targets that are in the input. GetInstallSequence rejects
 * cycles, topologically sorts the linked packages and puts unlinked packages ahead of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuikGraph;
using QuikGraph.Algorithms;
using QuikGraph.Algorithms.Search;

namespace Kingdee.BOS.Package.ProductModel
{
    public static class ManifestExt
    {
        /// <summary>
        /// An iterator: the dictionary, the cycle check and the sort all run only when the result
        /// is first enumerated, so exceptions appear then and not at the call.
        /// </summary>
        public static IEnumerable<Manifest> GetInstallSequence(this IEnumerable<Manifest> pkgs)
        {
            // Package ids must be unique, because ToDictionary throws on a duplicate key.
            Dictionary<string, Manifest> dicts = pkgs.ToDictionary(p => p.PackageId);
            var edges = ToEdges(dicts);
            // The graph is built from edges only, so packages with no link in or out are not
            // vertices and are not in the sort.
            AdjacencyGraph<string, SEquatableEdge<string>> g = edges.ToAdjacencyGraph<string>();

            // The cycle is found with a depth-first search whose first back edge throws, naming
            // the two packages on that edge.
            if (!g.IsDirectedAcyclicGraph())
            {
                DepthFirstSearchAlgorithm<string, SEquatableEdge<string>> dfs = new DepthFirstSearchAlgorithm<string, SEquatableEdge<string>>(g);
                dfs.BackEdge += e =>
                {
                    throw new ApplicationException(string.Format("在包{0}->{1}位置发现循环依赖，导致无法确定安装顺序", dicts[e.Source].PackageName, dicts[e.Target].PackageName));
                };
                dfs.Compute();
            }

            // Because edges point from dependent to dependency, the sort is reversed so that a
            // package comes after the packages it needs in this list.
            List<string> orders = g.TopologicalSort().Reverse().ToList();
            List<Manifest> retlist = new List<Manifest>();
            foreach (string o in orders)
            {
                retlist.Add(dicts[o]);
                dicts.Remove(o);
            }

            // Packages still in the dictionary had no edges, so they come first, in dictionary
            // order, followed by the sorted ones. For example, if A depends on B and C stands
            // alone, the order is C, B, A.
            foreach (var e in dicts)
            {
                yield return e.Value;
            }

            foreach (var e in retlist)
            {
                yield return e;
            }
        }

        private static IEnumerable<SEquatableEdge<string>> ToEdges(Dictionary<string, Manifest> pkgs)
        {
            foreach (var c in pkgs.Values)
            {
                // An extension edge is added only when the extended package is not already
                // included and is part of the input set.
                if (!string.IsNullOrEmpty(c.ExtendedPackageId) && !c.IncludedExtended && pkgs.ContainsKey(c.ExtendedPackageId))
                {
                    yield return new SEquatableEdge<string>(c.PackageId, c.ExtendedPackageId);
                }
                // Dependencies come only from DependentPackageIds; RequiredPackages is not read
                // here.
                if (c.DependentPackageIds != null && c.DependentPackageIds.Count > 0)
                {
                    foreach (string d in c.DependentPackageIds)
                    {
                        if (pkgs.ContainsKey(d))
                        {
                            yield return new SEquatableEdge<string>(c.PackageId, d);
                        }
                    }
                }
            }
        }
    }
}
