/*
 * Writes off one demand object, CurrObject, against a queue of forecast candidates and records one
 * relation for each accepted pair. DoWriteOff works from the head of the queue. Each forecast is
 * checked through MatchProxy and then written off in one of two ways: one to one when both objects
 * share a material master id, or through a product-line scale when one side's product line master
 * id equals the other's master id. Both objects' WriteOffBaseQty values are updated in place on
 * the objects themselves.
 */
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    /// <summary>
    /// 核销单元
    /// </summary>
    public class WriteOffUnit
    {
        private Queue<WriteOffObject> _FQueue = null;

        public WriteOffObject CurrObject { get; set; }

        /// <summary>
        /// Created on first read, so the unit never exposes a null queue or a null relation list.
        /// </summary>
        public Queue<WriteOffObject> ForecastQueue
        {
            get
            {
                if (this._FQueue == null)
                {
                    this._FQueue = new Queue<WriteOffObject>();
                }
                return this._FQueue;
            }
        }

        private List<WriteOffRelation> _Relations = null;

        public List<WriteOffRelation> WriteOffRelations
        {
            get
            {
                if (this._Relations == null)
                {
                    this._Relations = new List<WriteOffRelation>();
                }
                return this._Relations;
            }
        }

        public WriteOffMatchProxy MatchProxy { get; set; }

        /// <summary>
        /// 开始核销
        /// </summary>
        public void DoWriteOff()
        {
            // The loop ends when the queue is empty, or when the current object has nothing left
            // to write off. A forecast leaves the queue only when it is rejected or fully
            // consumed. When CurrObject.IsFoPushedSo is set, the match branch is never taken, so
            // every forecast is dequeued without a relation.
            while (ForecastQueue.Count() > 0)
            {
                // 预测作为核销单
                WriteOffObject currWriteOffObj = this.ForecastQueue.Peek();
                // 判断是否满足匹配规则
                if (MatchProxy.Match(new WriteOffMatchEventArgs() { FObj = currWriteOffObj, WObj = this.CurrObject })
                && !this.CurrObject.IsFoPushedSo)
                {
                    //形成核销关系
                    WriteOffRelation relation = CreateRelation(this.CurrObject, currWriteOffObj);
                    this.WriteOffRelations.Add(relation);

                    if (currWriteOffObj.MasterId == this.CurrObject.MasterId)
                    {
                        NormalWtiteOff(currWriteOffObj);
                    }
                    else
                    {
                        // The product-line match works in either direction: the forecast's product
                        // line is the current object's material, or the forecast's material is the
                        // current object's product line.
                        if (currWriteOffObj.ProductLineMasterId == this.CurrObject.MasterId || currWriteOffObj.MasterId == this.CurrObject.ProductLineMasterId)
                        {
                            ProductLineWtiteOff(currWriteOffObj, relation);
                        }
                        else
                        {
                            // 舍弃
                            this.WriteOffRelations.Remove(relation);
                            // The relation was added before the material checks, so it is removed
                            // again here when neither rule applies.
                            ForecastQueue.Dequeue();
                        }
                    }

                    if (this.CurrObject.SurplusBaseQty <= 0)
                    {
                        // 如果待核销数量已经为零则跳出核销单元
                        return;
                    }
                }
                else
                {
                    // 舍弃
                    ForecastQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// 物料相同的核销
        /// </summary>
        protected void NormalWtiteOff(WriteOffObject obj)
        {
            // Example: with a forecast surplus of 50 and a current surplus of 30, the forecast
            // gains 30 and stays queued, and the current object is set fully written off. With a
            // forecast surplus of 20 and a current surplus of 30, the current object gains 20, and
            // the forecast is set fully written off and dequeued.
            if (obj.SurplusBaseQty >= this.CurrObject.SurplusBaseQty)
            {
                obj.WriteOffBaseQty += this.CurrObject.SurplusBaseQty;
                this.CurrObject.WriteOffBaseQty = this.CurrObject.BaseQty;
            }
            else
            {
                this.CurrObject.WriteOffBaseQty += obj.SurplusBaseQty;
                obj.WriteOffBaseQty = obj.BaseQty;
                ForecastQueue.Dequeue();
            }

            return;
        }

        /// <summary>
        /// 物料对应的产品线种类相同的核销
        /// </summary>
        protected void ProductLineWtiteOff(WriteOffObject obj, WriteOffRelation newRelation)
        {
            // needWriteOffQty is the forecast surplus expressed in current-object units; a zero
            // scale makes the decimal division throw. Example with scale 2 and a forecast surplus
            // of 100: needWriteOffQty is 50. A current surplus of 30 consumes 60 of the forecast
            // and records 30 on the relation. A current surplus of 80 takes 50, uses up the
            // forecast and dequeues it.
            decimal needWriteOffQty = obj.SurplusBaseQty / this.CurrObject.ProductLineWriteOffScaleQty;

            if (needWriteOffQty >= this.CurrObject.SurplusBaseQty)
            {
                obj.WriteOffBaseQty += this.CurrObject.SurplusBaseQty * this.CurrObject.ProductLineWriteOffScaleQty;
                newRelation.BaseQty = this.CurrObject.SurplusBaseQty;
                this.CurrObject.WriteOffBaseQty = this.CurrObject.BaseQty;
            }
            else
            {
                CurrObject.WriteOffBaseQty += needWriteOffQty;
                obj.WriteOffBaseQty = obj.BaseQty;
                newRelation.BaseQty = needWriteOffQty;
                ForecastQueue.Dequeue();
            }

            return;
        }

        /// <summary>
        /// 创建核销关系
        /// </summary>
        private WriteOffRelation CreateRelation(WriteOffObject obj1, WriteOffObject obj2)
        {
            // The object whose BillCategory is "A" goes first in the relation. If obj1 is not "A",
            // obj2 takes that slot whatever its own category is.
            WriteOffObject aObj = obj1.BillCategory == "A" ? obj1 : obj2;
            WriteOffObject fObj = obj1.BillCategory == "A" ? obj2 : obj1;
            return new WriteOffRelation(aObj, fObj);
        }
    }
}
