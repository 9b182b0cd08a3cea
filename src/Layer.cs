/*
 * Wraps the blocks of one layer, checking in the constructor that their count matches the area
 * between this layer's square and the square inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Layer {
	public int LayerNum { get; set; }

	public List<Block> Blocks { get; set; }

	public Layer(Transform[] blocks) {
		Blocks = new List<Block>();
		blocks.Where(b => b != null)
				.ToList()
				.ForEach(b => Blocks.Add(b.GetComponent<Block>()));

		LayerNum = Blocks.First().currentLayer;

		ValidateNumBlocks();
	}

	private void ValidateNumBlocks() {
		int numBlocks = Blocks.Count;
		int squareSizeCurrent = Grid.Current.getLayerSize(LayerNum);
		// The expected count is a difference of squares; for example, sizes 5 and 3 expect 25 - 9
		// = 16 blocks.
		float numExpectedBlocks = Mathf.Pow(squareSizeCurrent, 2) - Mathf.Pow(Grid.Current.getLayerSize(LayerNum - 1), 2);
		if (numExpectedBlocks != numBlocks) {
			throw new Exception("Layer expected " + numExpectedBlocks + " blocks but has " + numBlocks);
		}
	}
}
